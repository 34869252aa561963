/*
 * Destroys this object after DestroyTimer seconds, counted down each frame.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    public float DestroyTimer;

    void Update()
    {
        DestroyTimer -= Time.deltaTime;
        if (DestroyTimer < 0)
            Destroy(gameObject);
    }
}

/*
 * Logs one message when its object is disabled and again when it is destroyed.
 */
using UnityEngine;

public class DestroyCamera : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {
        Debug.Log("Main Camera destroyed");
    }

    private void OnDisable()
    {
        Debug.Log("Main Camera destroyed");
    }
}

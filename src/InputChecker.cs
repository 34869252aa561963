using UnityEngine;

public class InputChecker : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // inputString is empty for keys without a character, such as arrows.
        if (Input.anyKeyDown) {
            Debug.Log(Input.inputString);
        }
    }
}

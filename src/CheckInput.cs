/*
 * A Unity component whose only member is an empty Start method.
 */
using UnityEngine;

public class CheckInput : MonoBehaviour
{
    void Start()
    {
    }
}

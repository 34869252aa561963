using UnityEngine;

/// <summary>
/// Marks the selected menu button: the menu broadcasts "Hover" to it.
/// </summary>
public class WobblingButton : MonoBehaviour
{
    public bool m_wobbling;

    private void Hover(bool isOver)
    {
        this.m_wobbling = isOver;
    }
}

using UnityEngine;

/// <summary>
/// A shop button, naming the level pack it buys.
/// </summary>
public class ShopButton : MonoBehaviour
{
    public int m_levelpackid;
}

using UnityEngine;

/// <summary>
/// The in-game touch buttons, one per VirtualButtons in its order.
/// </summary>
public class HudLayer : MonoBehaviour
{
    public GameObject[] m_buttons;

    private static HudLayer ms_instance;

    private void Awake()
    {
        HudLayer.ms_instance = this;
    }

    /// <summary>
    /// Places the buttons at the profile's positions, mapping viewport to local as
    /// Controls.SetControls does.
    /// </summary>
    public static void Reset()
    {
        for (int i = 0; i < HudLayer.ms_instance.m_buttons.Length; i++)
        {
            Vector2 position = Game.GetGame().GetCurrentProfile().GetPosition((VirtualButtons)i);
            HudLayer.ms_instance.m_buttons[i].transform.localPosition = new Vector3((position.x * 2f - 1f) * 600f, (position.y * 2f - 1f) * 450f, -4f);
        }
    }
}

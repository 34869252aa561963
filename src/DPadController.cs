using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game.MyController: each frame it turns ControlsLayout's live bindings into OnPadPress and
/// OnPadRelease for one listener. A bound key counts on going down and up; a bound axis counts on
/// passing ±0.5, KEY_LEFT and KEY_LOOKDOWN on the negative side and the rest on the positive one.
/// </summary>
public class DPadController
{
    private DPadListener m_listener;

    private Dictionary<DPadKey, bool> m_axisdown = new Dictionary<DPadKey, bool>();

    public void SetListener(DPadListener listener)
    {
        this.m_listener = listener;
    }

    public DPadListener GetListener()
    {
        return this.m_listener;
    }

    public void Update()
    {
        // Copies, because a listener may rebind keys while it handles one.
        foreach (KeyValuePair<DPadKey, KeyCode> key in new List<KeyValuePair<DPadKey, KeyCode>>(ControlsLayout.GetKeys()))
        {
            if (Input.GetKeyDown(key.Value))
            {
                this.Press(key.Key, true);
            }
            if (Input.GetKeyUp(key.Value))
            {
                this.Press(key.Key, false);
            }
        }

        foreach (KeyValuePair<DPadKey, string> axis in new List<KeyValuePair<DPadKey, string>>(ControlsLayout.GetAxises()))
        {
            float value = Input.GetAxis(axis.Value);
            if (axis.Key == DPadKey.KEY_LEFT || axis.Key == DPadKey.KEY_LOOKDOWN)
            {
                value = -value;
            }
            bool down = value > 0.5f;
            bool wasdown = this.m_axisdown.ContainsKey(axis.Key) && this.m_axisdown[axis.Key];
            this.m_axisdown[axis.Key] = down;
            if (down != wasdown)
            {
                this.Press(axis.Key, down);
            }
        }
    }

    private void Press(DPadKey key, bool down)
    {
        if (this.m_listener == null)
        {
            return;
        }
        if (down)
        {
            this.m_listener.OnPadPress(key);
        }
        else
        {
            this.m_listener.OnPadRelease(key);
        }
    }
}

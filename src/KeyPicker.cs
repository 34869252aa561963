using UnityEngine;

/// <summary>
/// Waits for the player to pick a new input. The menu state is switched to CHOSING_CONTROLLER for
/// the duration, and button wobbling is paused.
/// </summary>
public class KeyPicker : MonoBehaviour
{
    public delegate void AxisFound(string axisname);

    public delegate void KeyFound(KeyCode k);

    public KeyCode m_current;

    public string m_currentaxis;

    /// <summary>
    /// After a pick, the chosen input is recorded so its release can be awaited. This avoids
    /// counting a still-held key twice.
    /// </summary>
    private KeyCode m_checkforup;

    private bool m_bcheckforup;

    private bool m_bshouldsearch;

    private MenuState m_currentmenu;

    private string m_checkforAxisup = "not set";

    public GameObject m_activbutton;

    public static event KeyPicker.KeyFound KeyFoundEvent;

    public static event KeyPicker.AxisFound AxisFoundEvent;

    private void OnEnable()
    {
    }

    public void StartSearch(KeyCode c)
    {
        // The previous menu state is remembered so it can be restored when the search ends.
        this.m_currentmenu = Game.GetGame().GetMenu().CurrentState;
        Game.GetGame().GetMenu().CurrentState = MenuState.CHOSING_CONTROLLER;
        this.m_current = c;
        this.m_bshouldsearch = true;
        foreach (WobblingButton wobblingButton in ControlsButton.Wobblers)
        {
            wobblingButton.enabled = false;
        }
    }

    public void StartSearch(string axisname)
    {
        this.m_currentmenu = Game.GetGame().GetMenu().CurrentState;
        Game.GetGame().GetMenu().CurrentState = MenuState.CHOSING_CONTROLLER;
        this.m_currentaxis = axisname;
        this.m_bshouldsearch = true;
        foreach (WobblingButton wobblingButton in ControlsButton.Wobblers)
        {
            wobblingButton.enabled = false;
        }
    }

    public void CancelSearch()
    {
        // Cancelling finishes with the old key, so listeners rebind the same value. Note that this
        // always uses the key path, even for an axis search.
        this.FinishSearch(this.m_current);
    }

    private void FlipKeys(KeyCode OriginKeyCode)
    {
        DPadKey dpadKey = ControlsLayout.GetDpadKey(OriginKeyCode);
        // Assumes the first KeyFoundEvent subscriber is a ControlsButton. The event must be
        // non-null here, or this throws.
        ControlsButton controlsButton = (ControlsButton)KeyPicker.KeyFoundEvent.Target;
        if (ControlsLayout.GetControlType(controlsButton.m_button) == ControlType.KEY)
        {
            KeyCode key = ControlsLayout.GetKey(controlsButton.m_button);
            // Swap: the action that already held the chosen input takes this button's old binding.
            // If no action held it, dpadKey is KEY_MAX.
            ControlsLayout.SetKey(dpadKey, key);
            controlsButton.m_buttontext.text = key.ToString();
            this.FinishSearch(OriginKeyCode);
        }
        else
        {
            string axis = ControlsLayout.GetAxis(controlsButton.m_button);
            ControlsLayout.SetAxis(dpadKey, axis);
            controlsButton.m_buttontext.text = axis;
            this.FinishSearch(OriginKeyCode);
        }
    }

    private void FlipAxis(string Axisname)
    {
        DPadKey dpadKey = ControlsLayout.GetDpadKey(Axisname);
        // The owner is read from KeyFoundEvent even in the axis path, which works because
        // ControlsButton subscribes to both events together.
        ControlsButton controlsButton = (ControlsButton)KeyPicker.KeyFoundEvent.Target;
        if (ControlsLayout.GetControlType(controlsButton.m_button) == ControlType.KEY)
        {
            KeyCode key = ControlsLayout.GetKey(controlsButton.m_button);
            ControlsLayout.SetKey(dpadKey, key);
            controlsButton.m_buttontext.text = key.ToString();
            this.FinishSearch(Axisname);
        }
        else
        {
            string axis = ControlsLayout.GetAxis(controlsButton.m_button);
            ControlsLayout.SetAxis(dpadKey, axis);
            controlsButton.m_buttontext.text = axis;
            this.FinishSearch(Axisname);
        }
    }

    private void FinishSearch(KeyCode k)
    {
        // The flag makes finishing idempotent: a second call after completion does nothing.
        if (this.m_bshouldsearch)
        {
            this.m_checkforup = k;
            this.m_bcheckforup = true;
            if (KeyPicker.KeyFoundEvent != null)
            {
                // Subscribers unsubscribe inside this invoke. The multicast copy already taken
                // still calls every original handler.
                KeyPicker.KeyFoundEvent(k);
            }
            this.m_bshouldsearch = false;
            foreach (WobblingButton wobblingButton in ControlsButton.Wobblers)
            {
                wobblingButton.enabled = true;
            }
            // m_activbutton must be set before finishing, otherwise this throws a null reference.
            this.m_activbutton.GetComponent<WobblingButton>().m_wobbling = true;
        }
    }

    private void FinishSearch(string Axisname)
    {
        if (this.m_bshouldsearch)
        {
            Debug.Log("finishsearch Axis: " + Axisname + ", MenuState: " + Game.GetGame().GetMenu().CurrentState);
            this.m_checkforAxisup = Axisname;
            this.m_bcheckforup = true;
            if (KeyPicker.AxisFoundEvent != null)
            {
                KeyPicker.AxisFoundEvent(Axisname);
            }
            this.m_bshouldsearch = false;
            foreach (WobblingButton wobblingButton in ControlsButton.Wobblers)
            {
                wobblingButton.enabled = true;
            }
            this.m_activbutton.GetComponent<WobblingButton>().m_wobbling = true;
        }
    }
}

/*
 * Captures the next key or joystick axis the player presses and hands it, through the static
 * KeyFoundEvent and AxisFoundEvent, to the ControlsButton that started the search. StartSearch
 * saves the menu state, switches the menu to CHOSING_CONTROLLER and disables every wobbling
 * button. Update then polls inputs until FinishSearch fires the event and enables the buttons
 * again. After that, Update waits for the picked input to be released before giving the menu its
 * old state back. CancelSearch finishes with the binding held before the search.
 */
using UnityEngine;

public class KeyPicker : MonoBehaviour
{
    public delegate void AxisFound(string axisname);

    public delegate void KeyFound(KeyCode k);

    public KeyCode m_current;

    public string m_currentaxis;

    /// <summary>
    /// Key whose release the post-search check waits for.
    /// </summary>
    private KeyCode m_checkforup;

    private bool m_bcheckforup;

    private bool m_bshouldsearch;

    private MenuState m_currentmenu;

    private string m_checkforAxisup = "not set";

    /// <summary>
    /// True when the previous release-check frame saw the input up; cleared on every search frame,
    /// so a stale true cannot end the check at once.
    /// </summary>
    private bool m_released;

    /// <summary>
    /// Set by ControlsButton.OnClick; Update and FinishSearch read its ControlsButton and
    /// WobblingButton, so it must hold both components.
    /// </summary>
    public GameObject m_activbutton;

    public static event KeyPicker.KeyFound KeyFoundEvent;

    public static event KeyPicker.AxisFound AxisFoundEvent;

    /// <summary>
    /// The joystick axes of the game's input settings that a search listens to.
    /// </summary>
    private static readonly string[] AXES = new string[] { "Horizontal", "Vertical", "Axis 3", "Axis 4", "Axis 5", "Axis 6" };

    private void OnEnable()
    {
    }

    private void Update()
    {
        if (this.m_bshouldsearch)
        {
            // The first key down or axis past ±0.5 ends the search. An input that another action
            // holds is swapped with this button's binding.
            DPadKey searching = this.m_activbutton.GetComponent<ControlsButton>().m_button;
            this.m_released = false;
            // Every KeyCode is tested on each search frame, so if several keys go down together,
            // the first in enum order wins.
            foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (k != KeyCode.None && Input.GetKeyDown(k))
                {
                    // Example: JUMP is on Space and the FIRE row is searching; pressing Space
                    // finds holder JUMP, so FlipKeys moves FIRE's old binding to JUMP and FIRE
                    // takes Space. Pressing the key this action already has finishes normally.
                    DPadKey holder = ControlsLayout.GetDpadKey(k);
                    if (holder != DPadKey.KEY_MAX && holder != searching)
                    {
                        this.FlipKeys(k);
                    }
                    else
                    {
                        this.FinishSearch(k);
                    }
                    return;
                }
            }
            foreach (string axisname in KeyPicker.AXES)
            {
                // A stick pushed to -0.7 passes, since the absolute value is compared.
                if (Mathf.Abs(Input.GetAxis(axisname)) > 0.5f)
                {
                    DPadKey holder = ControlsLayout.GetDpadKey(axisname);
                    if (holder != DPadKey.KEY_MAX && holder != searching)
                    {
                        this.FlipAxis(axisname);
                    }
                    else
                    {
                        this.FinishSearch(axisname);
                    }
                    return;
                }
            }
        }
        else if (this.m_bcheckforup)
        {
            // The menu gets its state back a frame after the picked input is released, so the
            // release itself does not reach the menu.
            bool released = !Input.GetKey(this.m_checkforup) && Mathf.Abs(Input.GetAxis(this.m_checkforAxisup)) <= 0.5f;
            if (released && this.m_released)
            {
                this.m_bcheckforup = false;
                Game.GetGame().GetMenu().CurrentState = this.m_currentmenu;
            }
            this.m_released = released;
        }
    }

    public void StartSearch(KeyCode c)
    {
        // ControlsButton starts a search only while ControlsLayout.IsSearching is false, so the
        // saved state is the menu's own and not CHOSING_CONTROLLER.
        this.m_currentmenu = Game.GetGame().GetMenu().CurrentState;
        Game.GetGame().GetMenu().CurrentState = MenuState.CHOSING_CONTROLLER;
        this.m_current = c;
        // A null axis tells CancelSearch to fall back to the key.
        this.m_currentaxis = null;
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
        // m_current is left as it was; CancelSearch uses the axis because it is not null.
        this.m_currentaxis = axisname;
        this.m_bshouldsearch = true;
        foreach (WobblingButton wobblingButton in ControlsButton.Wobblers)
        {
            wobblingButton.enabled = false;
        }
    }

    public void CancelSearch()
    {
        // Cancelling finishes with the old key or axis, so listeners rebind the same value.
        if (this.m_currentaxis != null)
        {
            this.FinishSearch(this.m_currentaxis);
            return;
        }
        this.FinishSearch(this.m_current);
    }

    private void FlipKeys(KeyCode OriginKeyCode)
    {
        DPadKey dpadKey = ControlsLayout.GetDpadKey(OriginKeyCode);
        // Target of a multicast delegate is that of its last handler, the most recent subscriber,
        // which is the button that started this search.
        ControlsButton controlsButton = (ControlsButton)KeyPicker.KeyFoundEvent.Target;
        if (ControlsLayout.GetControlType(controlsButton.m_button) == ControlType.KEY)
        {
            KeyCode key = ControlsLayout.GetKey(controlsButton.m_button);
            ControlsLayout.SetKey(dpadKey, key);
            // The label written here is replaced straight away when FinishSearch fires OnKeyPicked
            // with the picked key.
            controlsButton.m_buttontext.text = key.ToString();
            this.FinishSearch(OriginKeyCode);
        }
        else
        {
            string axis = ControlsLayout.GetAxis(controlsButton.m_button);
            // The other action takes this button's axis; its own label follows through
            // ControlsButton.Update polling.
            ControlsLayout.SetAxis(dpadKey, axis);
            controlsButton.m_buttontext.text = axis;
            this.FinishSearch(OriginKeyCode);
        }
    }

    private void FlipAxis(string Axisname)
    {
        DPadKey dpadKey = ControlsLayout.GetDpadKey(Axisname);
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
        // Guarded so a second finish, such as CancelSearch after a pick, fires no event and leaves
        // the saved state alone.
        if (this.m_bshouldsearch)
        {
            this.m_checkforup = k;
            this.m_bcheckforup = true;
            if (KeyPicker.KeyFoundEvent != null)
            {
                KeyPicker.KeyFoundEvent(k);
            }
            this.m_bshouldsearch = false;
            foreach (WobblingButton wobblingButton in ControlsButton.Wobblers)
            {
                wobblingButton.enabled = true;
            }
            // Wobbling starts again on the button that was rebound.
            this.m_activbutton.GetComponent<WobblingButton>().m_wobbling = true;
        }
    }

    private void FinishSearch(string Axisname)
    {
        if (this.m_bshouldsearch)
        {
            Debug.Log("finishsearch Axis: " + Axisname + ", MenuState: " + Game.GetGame().GetMenu().CurrentState);
            // Only the axis is recorded; m_checkforup keeps its earlier key, and the release check
            // needs both to read as released.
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

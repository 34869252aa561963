/*
 * Each instance is one rebinding row on the controller screen. Its label shows the key or axis
 * bound to m_button in ControlsLayout, and a click starts a KeyPicker search whose result it
 * stores back. Three things keep the label in sync: Update polls every frame, OnDoLayout runs when
 * a whole layout is loaded, and the pick handlers set it directly. Handlers stay on KeyPicker's
 * static events only for the length of one search.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlsButton : MonoBehaviour
{
    public UILabel m_buttontext;

    public DPadKey m_button;

    public UILabel m_associatedbuttontext;

    public DPadKey m_associatedkey;

    public bool m_associated;

    /// <summary>
    /// Static list that is shared by all buttons; a button takes its entry out when destroyed. An
    /// entry is null when the object has no WobblingButton.
    /// </summary>
    public static List<WobblingButton> Wobblers = new List<WobblingButton>();

    private void Awake()
    {
        ControlsLayout.DoLayoutEvent += new ControlsLayout.DoLayout(this.OnDoLayout);
    }

    private void Start()
    {
        ControlsButton.Wobblers.Add(base.gameObject.GetComponent<WobblingButton>());
    }

    private void OnDestroy()
    {
        ControlsButton.Wobblers.Remove(base.gameObject.GetComponent<WobblingButton>());
        ControlsLayout.DoLayoutEvent -= new ControlsLayout.DoLayout(this.OnDoLayout);
    }

    private void Update()
    {
        // An unbound (NONE) action leaves the label as it is; GetKey is called only once the type
        // is known to be KEY, since its dictionary lookup throws for missing entries.
        if (ControlsLayout.GetControlType(this.m_button) == ControlType.AXIS)
        {
            if (ControlsLayout.GetAxis(this.m_button) != this.m_buttontext.text)
            {
                this.m_buttontext.text = ControlsLayout.GetAxis(this.m_button);
            }
        }
        else if (ControlsLayout.GetControlType(this.m_button) == ControlType.KEY && ControlsLayout.GetKey(this.m_button).ToString() != this.m_buttontext.text)
        {
            this.m_buttontext.text = ControlsLayout.GetKey(this.m_button).ToString();
        }
    }

    private void OnClick()
    {
        if (!ControlsLayout.IsSearching)
        {
            // The label is blank while waiting; if the search is cancelled, KeyPicker finishes
            // with the old binding, which fills it again.
            this.m_buttontext.text = string.Empty;
            KeyPicker.KeyFoundEvent += new KeyPicker.KeyFound(this.OnKeyPicked);
            KeyPicker.AxisFoundEvent += new KeyPicker.AxisFound(this.OnAxisPicked);
            // An unbound (NONE) action starts a key search with no old key.
            if (ControlsLayout.GetControlType(this.m_button) == ControlType.KEY || ControlsLayout.GetControlType(this.m_button) == ControlType.NONE)
            {
                ControlsLayout.Keypicker.StartSearch(ControlsLayout.GetControlType(this.m_button) == ControlType.KEY ? ControlsLayout.GetKey(this.m_button) : KeyCode.None);
            }
            else if (ControlsLayout.GetControlType(this.m_button) == ControlType.AXIS)
            {
                ControlsLayout.Keypicker.StartSearch(ControlsLayout.GetAxis(this.m_button));
            }
            // Set before the next Update, which reads the ControlsButton on this object to learn
            // which action is being rebound.
            ControlsLayout.Keypicker.m_activbutton = base.gameObject;
            ControlsLayout.StartSearch();
        }
    }

    private void OnKeyPicked(KeyCode k)
    {
        // Both handlers are removed whichever result arrives, so a later search started by another
        // button does not also reach this one.
        KeyPicker.KeyFoundEvent -= new KeyPicker.KeyFound(this.OnKeyPicked);
        KeyPicker.AxisFoundEvent -= new KeyPicker.AxisFound(this.OnAxisPicked);
        this.m_buttontext.text = k.ToString();
        ControlsLayout.SetKey(this.m_button, k);
        base.gameObject.BroadcastMessage("Hover", false, SendMessageOptions.DontRequireReceiver);
    }

    private void OnAxisPicked(string axisname)
    {
        KeyPicker.AxisFoundEvent -= new KeyPicker.AxisFound(this.OnAxisPicked);
        KeyPicker.KeyFoundEvent -= new KeyPicker.KeyFound(this.OnKeyPicked);
        this.m_buttontext.text = axisname;
        // A linked row receives the same axis name, so one picked stick axis binds two actions at
        // once.
        if (this.m_associated)
        {
            this.m_associatedbuttontext.text = axisname;
            ControlsLayout.SetAxis(this.m_associatedkey, axisname);
        }
        ControlsLayout.SetAxis(this.m_button, axisname);
        base.gameObject.BroadcastMessage("Hover", false, SendMessageOptions.DontRequireReceiver);
    }

    private void OnDoLayout()
    {
        if (ControlsLayout.GetControlType(this.m_button) == ControlType.KEY)
        {
            this.m_buttontext.text = ControlsLayout.GetKey(this.m_button).ToString();
        }
        else if (ControlsLayout.GetControlType(this.m_button) == ControlType.AXIS)
        {
            this.m_buttontext.text = ControlsLayout.GetAxis(this.m_button);
        }
    }
}

/*
 * Holds the live controller bindings behind static methods on a single instance set in Awake. Each
 * DPadKey action maps either to a KeyCode in m_keys or to an axis name in m_axis. SetKey and
 * SetAxis remove the action from the other dictionary before writing, end the current search and
 * record the new type in the profile. Awake also attaches the KeyPicker that ControlsButton
 * drives, and Start loads the profile's saved buttons. Listeners to DoLayoutEvent refresh their
 * labels whenever a whole layout is loaded or reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlsLayout : MonoBehaviour
{
    public delegate void DoLayout();

    private Dictionary<DPadKey, KeyCode> m_keys;

    private Dictionary<DPadKey, string> m_axis;

    private static ControlsLayout m_instance;

    public GameObject m_cancelbutton;

    public GameObject m_resetbutton;

    public static event ControlsLayout.DoLayout DoLayoutEvent;

    public static KeyPicker Keypicker { get; private set; }

    public static bool IsSearching { get; private set; }

    private void Awake()
    {
        ControlsLayout.m_instance = this;
        // The picker lives on this same object, which is why Save's SendMessage reaches its
        // CancelSearch.
        ControlsLayout.Keypicker = base.gameObject.AddComponent<KeyPicker>();
        this.m_keys = new Dictionary<DPadKey, KeyCode>();
        this.m_axis = new Dictionary<DPadKey, string>();
    }

    private void Start()
    {
        ControlsLayout.ResetKeys();
    }

    private void Update()
    {
    }

    public static void StartSearch()
    {
        // Showing cancel in place of reset marks search mode; SetKey and SetAxis swap them back.
        ControlsLayout.m_instance.m_resetbutton.SetActive(false);
        ControlsLayout.m_instance.m_cancelbutton.SetActive(true);
        ControlsLayout.IsSearching = true;
    }

    public static void Hide()
    {
        ControlsLayout.m_instance.gameObject.SetActive(false);
    }

    public static void SetKey(DPadKey button, KeyCode key)
    {
        ControlsLayout.m_instance.m_axis.Remove(button);
        ControlsLayout.m_instance.m_keys[button] = key;
        ControlsLayout.m_instance.m_resetbutton.SetActive(true);
        ControlsLayout.m_instance.m_cancelbutton.SetActive(false);
        Game.GetGame().GetCurrentProfile().SetControlType(button, ControlType.KEY);
        ControlsLayout.IsSearching = false;
    }

    public static void SetAxis(DPadKey button, string axisname)
    {
        ControlsLayout.m_instance.m_keys.Remove(button);
        ControlsLayout.m_instance.m_axis[button] = axisname;
        ControlsLayout.m_instance.m_resetbutton.SetActive(true);
        ControlsLayout.m_instance.m_cancelbutton.SetActive(false);
        Game.GetGame().GetCurrentProfile().SetControlType(button, ControlType.AXIS);
        ControlsLayout.IsSearching = false;
    }

    public static void ResetKeys()
    {
        ControlsLayout.SetKeyLayout(Game.GetGame().GetCurrentProfile().GetControllerButtons());
    }

    public static Dictionary<DPadKey, KeyCode> GetKeys()
    {
        return ControlsLayout.m_instance.m_keys;
    }

    public static KeyCode GetKey(DPadKey key)
    {
        // Throws KeyNotFoundException for an action with no key; callers check GetControlType
        // first.
        return ControlsLayout.m_instance.m_keys[key];
    }

    public static DPadKey GetDpadKey(KeyCode key)
    {
        // KEY_MAX is the not-found result. If two actions share a key, the one that comes first in
        // enumeration order is returned.
        foreach (KeyValuePair<DPadKey, KeyCode> keyValuePair in ControlsLayout.m_instance.m_keys)
        {
            if (keyValuePair.Value == key)
            {
                return keyValuePair.Key;
            }
        }
        return DPadKey.KEY_MAX;
    }

    public static DPadKey GetDpadKey(string key)
    {
        foreach (KeyValuePair<DPadKey, string> keyValuePair in ControlsLayout.m_instance.m_axis)
        {
            if (keyValuePair.Value == key)
            {
                return keyValuePair.Key;
            }
        }
        return DPadKey.KEY_MAX;
    }

    public static string GetAxis(DPadKey key)
    {
        if (!ControlsLayout.m_instance.m_axis.ContainsKey(key))
        {
            return string.Empty;
        }
        return ControlsLayout.m_instance.m_axis[key];
    }

    public static Dictionary<DPadKey, string> GetAxises()
    {
        return ControlsLayout.m_instance.m_axis;
    }

    public static ControlType GetControlType(DPadKey key)
    {
        // Keys win: an action found in both dictionaries reports KEY, which can happen after
        // SetKeyLayout replaces m_keys without touching m_axis.
        if (ControlsLayout.m_instance.m_keys.ContainsKey(key))
        {
            return ControlType.KEY;
        }
        if (ControlsLayout.m_instance.m_axis.ContainsKey(key))
        {
            return ControlType.AXIS;
        }
        return ControlType.NONE;
    }

    public static void SetKeyLayout(Dictionary<DPadKey, KeyCode> keys)
    {
        ControlsLayout.SetKeyLayout(keys, true);
    }

    public static void SetAxisLayout(Dictionary<DPadKey, string> axis)
    {
        ControlsLayout.SetAxisLayout(axis, true);
    }

    public static void SetKeyLayout(Dictionary<DPadKey, KeyCode> keys, bool reset)
    {
        // Activating the object first undoes any earlier Hide.
        ControlsLayout.m_instance.gameObject.SetActive(true);
        // The passed dictionary is stored itself, not copied, so later SetKey and SetAxis calls
        // change the caller's object too.
        ControlsLayout.m_instance.m_keys = keys;
        if (ControlsLayout.DoLayoutEvent != null)
        {
            ControlsLayout.DoLayoutEvent();
        }
    }

    public static void SetAxisLayout(Dictionary<DPadKey, string> axis, bool reset)
    {
        ControlsLayout.m_instance.gameObject.SetActive(true);
        ControlsLayout.m_instance.m_axis = axis;
        if (ControlsLayout.DoLayoutEvent != null)
        {
            ControlsLayout.DoLayoutEvent();
        }
    }

    public void Save()
    {
        Game.GetGame().GetCurrentProfile().SetControllerButtons(ControlsLayout.m_instance.m_keys);
        Game.GetGame().GetCurrentProfile().SetControllerAxis(ControlsLayout.m_instance.m_axis);
        // Ends any open search with its old binding; FinishSearch ignores the call when no search
        // is running.
        base.SendMessage("CancelSearch", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unity also calls a method with this name in the editor when the component is reset.
    /// Listeners redraw from m_keys and m_axis as they stand at this point.
    /// </summary>
    public void Reset()
    {
        Game.GetGame().GetCurrentProfile().ResetContollerButtons();
        if (ControlsLayout.DoLayoutEvent != null)
        {
            ControlsLayout.DoLayoutEvent();
        }
    }
}

/*
 * Lets the player move the on-screen touch buttons, stores their positions in the current profile,
 * and switches between gamepad and tap modes as joysticks are plugged in or removed. A single
 * static instance, set in Awake, backs the static methods, so they need a Controls object awake in
 * the scene. Save turns the first sprite of each button into a 0..1 viewport pair for the profile.
 * SetControls turns such pairs back into local positions for every sprite of that button. Both
 * directions use the same 600 by 450 half extents.
 */
using System.Collections.Generic;
using UnityEngine;

public class Controls : MonoBehaviour
{
    public GameObject[] m_firesprite;

    public GameObject[] m_sodasprite;

    public GameObject[] m_gumsprite;

    public GameObject[] m_jumpsprite;

    public GameObject[] m_leftsprite;

    public GameObject[] m_rightsprite;

    public GameObject[] m_classicscreen;

    public GameObject[] m_touchscreen;

    public GameObject[] m_helptext;

    public GameObject m_gamepadbutton;

    private bool m_mogaconnected;

    public GameObject m_tapbutton;

    public static Controls m_instance;

    private void Awake()
    {
        Controls.m_instance = this;
    }

    private void Start()
    {
        // Starts in gamepad mode by sending the button's OnClick; if no joystick is reported,
        // Update switches to tap mode on its first frame.
        this.m_gamepadbutton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    private void Update()
    {
        // Acts only on a change: each branch checks activeSelf, so the mode button is clicked once
        // per plug or unplug, not every frame.
        if (Input.GetJoystickNames().Length == 0)
        {
            if (this.m_gamepadbutton.activeSelf)
            {
                this.m_gamepadbutton.SetActive(false);
                this.m_tapbutton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (!this.m_gamepadbutton.activeSelf)
        {
            this.m_gamepadbutton.SetActive(true);
            this.m_gamepadbutton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Discard()
    {
        Game.GetGame().GetCurrentProfile().DiscardTouchControls();
    }

    public void IngameReset()
    {
        // Invoke finds the method by name, so HudReset must keep that name; the reset runs 0.5
        // seconds later.
        base.Invoke("HudReset", 0.5f);
    }

    public void HudReset()
    {
        HudLayer.Reset();
    }

    public void Save()
    {
        Dictionary<VirtualButtons, Vector2> dictionary = new Dictionary<VirtualButtons, Vector2>();
        // Only element 0 of each array is read; SetControls gives all sprites of a button the same
        // position.
        dictionary[VirtualButtons.FIRE] = this.ViewportFromLocalPosition(this.m_firesprite[0].transform.localPosition);
        dictionary[VirtualButtons.SODA] = this.ViewportFromLocalPosition(this.m_sodasprite[0].transform.localPosition);
        dictionary[VirtualButtons.GUM] = this.ViewportFromLocalPosition(this.m_gumsprite[0].transform.localPosition);
        dictionary[VirtualButtons.JUMP] = this.ViewportFromLocalPosition(this.m_jumpsprite[0].transform.localPosition);
        dictionary[VirtualButtons.LEFT] = this.ViewportFromLocalPosition(this.m_leftsprite[0].transform.localPosition);
        dictionary[VirtualButtons.RIGHT] = this.ViewportFromLocalPosition(this.m_rightsprite[0].transform.localPosition);
        Game.GetGame().GetCurrentProfile().SetTouchControls(dictionary);
    }

    public void ResetControls()
    {
        Game.GetGame().GetCurrentProfile().ResetTouchControls();
    }

    public static void SetClassic(bool classic)
    {
        if (Input.GetJoystickNames().Length < 0)
        {
            for (int i = 0; i < Controls.m_instance.m_classicscreen.Length; i++)
            {
                Controls.m_instance.m_classicscreen[i].SetActive(classic);
                Controls.m_instance.m_touchscreen[i].SetActive(!classic);
            }
        }
        else
        {
            // Index j walks both arrays together, so m_touchscreen needs at least as many entries
            // as m_classicscreen.
            for (int j = 0; j < Controls.m_instance.m_classicscreen.Length; j++)
            {
                Controls.m_instance.m_classicscreen[j].SetActive(classic);
                Controls.m_instance.m_touchscreen[j].SetActive(!classic);
            }
            ControlsLayout.Hide();
        }
    }

    public static void RemoveText()
    {
        foreach (GameObject gameObject in Controls.m_instance.m_helptext)
        {
            gameObject.SetActive(false);
        }
    }

    public static void SetControls(Dictionary<VirtualButtons, Vector2> controls)
    {
        foreach (KeyValuePair<VirtualButtons, Vector2> keyValuePair in controls)
        {
            // Inverse of ViewportFromLocalPosition: a saved (0.75, 0.5) gives x = (1.5 - 1) * 600
            // = 300 and y = 0, and z is fixed at -4 for every button.
            Vector3 vector = new Vector3((keyValuePair.Value.x * 2f - 1f) * 600f, (keyValuePair.Value.y * 2f - 1f) * 450f, -4f);
            foreach (GameObject gameObject in Controls.GetSpritesFromName(keyValuePair.Key))
            {
                gameObject.transform.localPosition = vector;
            }
        }
    }

    private static GameObject[] GetSpritesFromName(VirtualButtons name)
    {
        switch (name)
        {
            case VirtualButtons.FIRE:
                return Controls.m_instance.m_firesprite;
            case VirtualButtons.SODA:
                return Controls.m_instance.m_sodasprite;
            case VirtualButtons.GUM:
                return Controls.m_instance.m_gumsprite;
            case VirtualButtons.JUMP:
                return Controls.m_instance.m_jumpsprite;
            case VirtualButtons.LEFT:
                return Controls.m_instance.m_leftsprite;
            case VirtualButtons.RIGHT:
                return Controls.m_instance.m_rightsprite;
        }
        // Any VirtualButtons value outside these six gets null.
        return null;
    }

    private Vector2 ViewportFromLocalPosition(Vector2 localPos)
    {
        // Maps local x in -600..600 and y in -450..450 to 0..1, so x = 300 gives (0.5 + 1) / 2 =
        // 0.75. The Vector3 localPosition passed in loses its z here.
        return new Vector2((localPos.x / 600f + 1f) / 2f, (localPos.y / 450f + 1f) / 2f);
    }
}

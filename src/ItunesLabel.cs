/*
 * Swaps between a waiting message and the store menu's back, restore and level-pack buttons: Show
 * enables the label and hides all three buttons, and Hide does the reverse. m_label is fetched in
 * Start, so SetText, Show and Hide need Start to have run.
 */
using UnityEngine;

public class ItunesLabel : MonoBehaviour
{
    private UILabel m_label;

    public Animation m_backbutton;

    public Animation m_restorebutton;

    public Animation m_levelpackbutton;

    public string m_backanimation;

    public string m_restoreanimation;

    public string m_levelanimation;

    private void Start()
    {
        this.m_label = base.GetComponent<UILabel>();
    }

    private void Update()
    {
    }

    public void SetText(string text)
    {
        this.m_label.text = text;
    }

    public void Show()
    {
        this.SetText("Waiting for itunes...");
        this.m_label.enabled = true;
        this.m_backbutton.gameObject.SetActive(false);
        this.m_restorebutton.gameObject.SetActive(false);
        this.m_levelpackbutton.gameObject.SetActive(false);
    }

    public void Hide()
    {
        this.m_label.enabled = false;
        this.m_backbutton.gameObject.SetActive(true);
        this.m_restorebutton.gameObject.SetActive(true);
        this.m_levelpackbutton.gameObject.SetActive(true);
    }
}

/*
 * Shows level time, blue and red diamonds, lives and score from the Game singleton. Start fills
 * every label once and Update does nothing, so whoever changes a value must call the matching
 * Update method or UpdateHud.
 */
using UnityEngine;

public class Hud : MonoBehaviour
{
    public UILabel m_time;

    public UILabel m_bluediamonds;

    public UILabel m_reddiamonds;

    public UILabel m_lives;

    public UILabel m_score;

    public UILabel m_heart;

    public GameObject m_pausebutton;

    private void Start()
    {
        this.UpdateHud();
    }

    private void Update()
    {
    }

    public void SimulatePauseClick()
    {
        // Pause clicks are ignored while the level start screen is up.
        if (!Game.GetGame().GetMenu().IsLevelStartScreenShowing)
        {
            this.m_pausebutton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void UpdateHud()
    {
        this.UpdateTime();
        this.UpdateBluediamonds();
        this.UpdateLifes();
        this.UpdateRedDiamonds();
        this.UpdateScore();
    }

    private void OnDataReceived(string data)
    {
        this.m_heart.text = data;
    }

    public void UpdateTime()
    {
        this.m_time.text = Game.GetGame().GetCurrentLevel().m_time.ToString();
    }

    public void UpdateScore()
    {
        this.m_score.text = Game.GetGame().GetGameProgress().GetScore().ToString();
    }

    public void UpdateRedDiamonds()
    {
        // Three red diamonds taken out of 10 in the level shows as 3/10.
        this.m_reddiamonds.text = Game.GetGame().GetCurrentLevel().m_redDiamonds.ToString() + "/" + Game.GetGame().GetCurrentLevel().m_redDiamondCount.ToString();
    }

    public void UpdateBluediamonds()
    {
        this.m_bluediamonds.text = Game.GetGame().GetGameProgress().GetBlueDiamondsCount().ToString();
    }

    public void UpdateLifes()
    {
        // Three lives reads as x 3.
        this.m_lives.text = "x " + Game.GetGame().GetGameProgress().GetLives().ToString();
    }
}

using UnityEngine;

/// <summary>
/// The level in play, made by Game.StartLevel. It keeps the time left, which counts down once a second
/// while the level has the input, and the red diamonds; the pause key opens the pause menu. Moving the
/// player is the gameplay's part, not these scripts'.
/// </summary>
public class Level : DPadListener
{
    public string m_id;

    public string m_name;

    public int m_time;

    /// <summary>
    /// Red diamonds kept from earlier tries of this level.
    /// </summary>
    public int m_redDiamonds;

    /// <summary>
    /// Red diamonds in the level, from the world map's data.
    /// </summary>
    public int m_redDiamondCount;

    private bool m_classic;

    private bool m_escapedisabled;

    private float m_second;

    public Level(string name, string id, bool classic)
    {
        this.m_name = name;
        this.m_id = id;
        this.m_classic = classic;
        LevelGroup.MapObjLevel data = WorldMap.GetLevel(id);
        if (data != null && data.time > 0)
        {
            this.m_time = data.time;
        }
        else
        {
            this.m_time = System.Convert.ToInt32(TiledManager.Instance.ParseXmlProperty(WorldMap.GetMapNode(), "time"));
        }
        this.m_redDiamondCount = data != null ? data.redDiamonds : 0;
        this.m_redDiamonds = Game.GetGame().GetGameProgress().GetCollectedRedDiamonds().Count;
    }

    public bool IsClassicModeLevel()
    {
        return this.m_classic;
    }

    /// <summary>
    /// A level entered from inside another one, whose name the game keeps meanwhile.
    /// </summary>
    public bool IsSubLevel()
    {
        return Game.GetGame().m_parentLevelName != string.Empty;
    }

    /// <summary>
    /// Stops or resumes taking the pause key.
    /// </summary>
    public void ToggleEscapeKey()
    {
        this.m_escapedisabled = !this.m_escapedisabled;
    }

    public void Update()
    {
        if (Game.GetGame().MyController.GetListener() != this || this.m_time <= 0)
        {
            return;
        }
        this.m_second += Time.deltaTime;
        if (this.m_second >= 1f)
        {
            this.m_second -= 1f;
            this.m_time--;
            Game.GetGame().GetMenu().GetHud().UpdateTime();
        }
    }

    public void OnPadPress(DPadKey key)
    {
    }

    public void OnPadRelease(DPadKey key)
    {
        if ((key == DPadKey.KEY_PAUSE || key == DPadKey.KEY_ESCAPE) && !this.m_escapedisabled)
        {
            Game.GetGame().GetMenu().GetHud().SimulatePauseClick();
        }
    }
}

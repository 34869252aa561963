using UnityEngine;

/// <summary>
/// The start, on the scene's Game object. It holds the profile, the pad controller and the level in
/// play, and moves the player between the menus, the world map and the levels.
/// </summary>
public class Game : MonoBehaviour
{
    public enum GameTaskParam
    {
        LEVEL_NOT_FINISHED,
        LEVEL_FINISHED,
        LEVEL_FINISHED_PERFECT
    }

    private static Game ms_instance;

    public bool isOtherWorld;

    /// <summary>
    /// True until the first level starts on a run with no saved profile; the intro plays then.
    /// </summary>
    public bool m_firstGameStart;

    // The level a sub-level was entered from.
    public string m_parentLevelName = string.Empty;
    public string m_parentLevelId = string.Empty;
    public string m_lastParentLevelId = string.Empty;
    public int m_parentLevelRedDiamondsCollected;
    public int m_parentLevelRedDiamondCount;
    public GameTaskParam m_parentLevelStatus = GameTaskParam.LEVEL_NOT_FINISHED;

    private Profile m_profile;

    private MenuManager m_menu;

    private Level m_level;

    public DPadController MyController { get; private set; }

    public static Game GetGame()
    {
        return ms_instance;
    }

    private void Awake()
    {
        // Controls and ControlsLayout are awake before this, since the profile sets both up.
        ms_instance = this;
        this.MyController = new DPadController();
        this.m_firstGameStart = !PlayerPrefs.HasKey("Init");
        this.m_profile = new Profile();
        this.m_profile.Read();
    }

    private void Update()
    {
        this.MyController.Update();
        if (this.m_level != null)
        {
            this.m_level.Update();
        }
    }

    private void OnApplicationQuit()
    {
        this.SaveProfileData();
    }

    public Profile GetCurrentProfile()
    {
        return this.m_profile;
    }

    public GameProgress GetGameProgress()
    {
        return this.m_profile.GetGameProgress();
    }

    public void SaveProfileData()
    {
        this.m_profile.Write();
        PlayerPrefs.Save();
    }

    public MenuManager GetMenu()
    {
        return this.m_menu;
    }

    public void SetMenu(MenuManager menu)
    {
        this.m_menu = menu;
    }

    public WorldMap GetWorldMap()
    {
        return this.m_menu.m_worldmap.GetComponent<WorldMap>();
    }

    public bool IsLowRes()
    {
        return Screen.width <= 1024;
    }

    public Level GetCurrentLevel()
    {
        return this.m_level;
    }

    /// <summary>
    /// The playing level's id, kept until the level is released.
    /// </summary>
    public string GetCurrentLevelId()
    {
        return this.m_level == null ? string.Empty : this.m_level.m_id;
    }

    public void StartLevel(string levelName, string levelId)
    {
        this.StartLevel(levelName, levelId, 0, false);
    }

    /// <summary>
    /// Entry 0 starts the level afresh; another entry id respawns there, keeping checkpoints.
    /// </summary>
    public void StartLevel(string levelName, string levelId, int entryId, bool classic)
    {
        this.ReleaseLevel();
        GameProgress progress = this.GetGameProgress();
        progress.SetCurrentLevel(levelName, levelId);
        progress.SetRespawnEntryId(entryId);
        if (entryId == 0)
        {
            progress.ResetForNewLevel();
        }
        this.m_level = new Level(levelName, levelId, classic);
        this.m_firstGameStart = false;
        this.GetWorldMap().Release();
        this.m_menu.SetLevelStartScreen(levelId, progress.GetLives());
    }

    public void ExitStartScreen()
    {
        this.m_menu.ShowHud().UpdateHud();
        this.m_menu.CurrentState = MenuState.GAME;
        this.MyController.SetListener(this.m_level);
    }

    public void ReleaseLevel()
    {
        this.ReleaseLevel(false);
    }

    public void ReleaseLevel(bool resetRespawnState)
    {
        this.m_level = null;
        this.m_menu.HideHud();
        if (resetRespawnState)
        {
            this.GetGameProgress().ResetRespawnState();
        }
    }

    public void GoToMap()
    {
        this.ReleaseLevel();
        this.SaveProfileData();
        this.m_menu.ShowWorldmap();
        this.MyController.SetListener(this.GetWorldMap());
    }

    public void GoToPlayScreen()
    {
        this.ReleaseLevel();
        this.GetWorldMap().Release();
        this.MyController.SetListener(this.m_menu);
    }

    public void GoToMainMenu()
    {
        this.GoToPlayScreen();
        this.m_menu.m_creditsscreen.SetActive(false);
        this.m_menu.m_optionscreen.SetActive(false);
        this.m_menu.m_background.SetActive(true);
        this.m_menu.m_mainmenu.SetActive(true);
        this.m_menu.ChangeToMain();
    }

    public void SetGoToRetroLevelSelectionTask()
    {
        this.ReleaseLevel();
        this.m_menu.GoToPlay();
        this.m_menu.ChangeToRetro();
    }
}

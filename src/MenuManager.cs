/*
 * Drives the game's menu screens and their controller navigation as one Unity component. It swaps
 * NGUI atlases and fonts between larger and smaller variants by screen width, shows and hides
 * screen GameObjects, and tracks the active screen in CurrentState. Each ChangeTo method sets
 * CurrentState, points m_currentbuttons at that screen's button list and resets m_currentbutton;
 * ChangeActiveButton then highlights the selection. OnPadRelease maps pad keys onto state-specific
 * handlers that move the selection or send OnClick to a button. Update reveals a pending HUD and
 * steps the level-complete score count, which blocks pad input until it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements DPadListener so Game.GetGame().MyController can deliver pad releases here; several
/// methods re-register this object with SetListener when a menu screen takes over from gameplay.
/// </summary>
public class MenuManager : MonoBehaviour, DPadListener
{
    // LAYERS;
    public GameObject m_hud;

    // ATLASES;
    public UIAtlas m_menuone;
    public UIAtlas m_menutwo;
    public UIAtlas m_backgroundatlas;
    /// <summary>
    /// Ingame atlas; SwitchToIngame, StartIntro and StartOutro point its replacement at an atlas
    /// and texture chosen by screen width.
    /// </summary>
    public UIAtlas m_ingame;


    /// <summary>
    /// Makes the first GoToMain call do nothing; it is set after that call, so each later call goes
    /// to the play screen.
    /// </summary>
    private bool firstrun = false;

    // FONTS;
    public UIFont m_whitefont;
    public UIFont m_retrofont;
    public UIFont m_outlinefont;
    public UIFont m_whiteingamefont;
    public UILabel m_levelstart_levelid;
    public UILabel m_levelstart_lifecount;
    public UILabel m_levelcomplete_score;
    public UILabel m_levelcomplete_time;
    public UILabel m_levelcomplete_lives;

    public GameObject m_levelstart;
    public GameObject m_mainmenu;
    public GameObject m_playscreen;
    public GameObject m_background;
    public GameObject m_levelcomplete;
    public GameObject m_continueToMapButton;
    public GameObject m_continuebutton;
    public GameObject m_optionscreen;
    public GameObject m_creditsscreen;
    public GameObject m_gameover;
    public GameObject m_worldmap;
    public GameObject[] m_gameobjectstodisable;
    public GameObject m_quitpopup;

    public GameObject[] m_controller;
    // TUTORIALS;
    public GameObject m_quattsScreen;
    public GameObject m_quattsSecondScreen;

    /// <summary>
    /// Set by ShowHud; Checkforhud activates m_hud on a later Update once LoadingScreenShown is
    /// false, then clears this flag.
    /// </summary>
    private bool m_shouldshowhud = false;

    public Camera GameCamera;
    public Camera MenuCamera;



    // SUMMARY STUFF;
    public MenuState CurrentState { get; set; }
    /// <summary>
    /// Static, so it is shared by every instance; while true, OnPadRelease ignores every key and
    /// the HUD reveal is postponed.
    /// </summary>
    public static bool LoadingScreenShown { get; set; }
    /// <summary>
    /// Level-complete counting phase advanced by Summarize; while it is SUMMARY_WAITING or
    /// SUMMARY_COUNTING, pad input is ignored.
    /// </summary>
    private SummaryState CurrentSummary { get; set; }
    public bool IsLevelStartScreenShowing { get; private set; }

    /// <summary>
    /// Remaining time being counted on the level-complete screen; each unit of time converts to 5
    /// points of m_basescore.
    /// </summary>
    private int m_timeleft;
    private int m_basescore;
    /// <summary>
    /// Seconds left in the SUMMARY_WAITING phase, counted down by frame time from 1.
    /// </summary>
    private float m_waitingstart;


    // RETRO LEVELSELECTION;
    public UIGrid m_retrolevelgrid;
    public GameObject m_retroscreen;
    /// <summary>
    /// Index of the retro level that was selected before jumping left to index 0, restored on
    /// moving right; 0 means none is remembered.
    /// </summary>
    private int m_lastretrolevel;
    public UIDraggablePanel m_retrogridpanel;
    /// <summary>
    /// Highlight colour for the selected retro label, set in Start to full red, 160/255 green and
    /// no blue.
    /// </summary>
    private Color m_retrocolour;


    // FREEMIUM POPUP;
    public GameObject m_freemiumpopup;
    /// <summary>
    /// Map that gets pad input back when the freemium popup closes; null while the popup is closed.
    /// </summary>
    WorldMap m_currentmap;
    /// <summary>
    /// Pack id kept between BuyLevelPack and its asynchronous shop response, which unlocks it on
    /// success.
    /// </summary>
    int m_currentlevelpack;

    // ITUNESAPPSTORE LABEL
    public ItunesLabel m_ituneslabel;

    // PULSOMETER;
    public GameObject m_heartrate;
    public GameObject m_heartratepopup;
    public UILabel m_heartratepopuplabel;
    public GameObject m_heartratepopupcancel;
    public GameObject m_heartratepopupclose;
    BleDevice m_currentdevice;
    public GameObject m_heartrateContainer;
    public UILabel m_heartrateText;
    List<int> m_heartbeats;
    public GameObject m_heartrateIngame;

    //OPTIONS:
    public GameObject m_Music_VolumeOptionButton;
    /// <summary>
    /// Set while the music volume row is being adjusted and sent as the Hover argument to that
    /// button.
    /// </summary>
    public bool m_adjust_Music_Volume;
    public GameObject m_SFX_VolumeOptionButton;
    public bool m_adjust_SFX_Volume;

    public GameObject m_SteamHighscore;
    public GameObject m_SteamHighscoreBackButton;

    public GameObject m_alpha;

    // ButtonController;
    public GameObject[] m_currentbuttons;
    /// <summary>
    /// Index into m_currentbuttons of the highlighted button; each ChangeTo method resets it, to 0,
    /// or to 1 in the retro list.
    /// </summary>
    public int m_currentbutton;

    /// <summary>
    /// FillRetroLevels fills indices 1 to 32, so the array needs at least 33 slots; index 0 is not
    /// assigned there and is the entry that ChangeRetroCat(true) selects.
    /// </summary>
    public GameObject[] m_retrobuttons;


    // MAC STUFF;
    public GameObject Intro;
    public GameObject Outro;

    // CREDITS;
    public GameObject CreditsText;
    public GameObject[] m_ouyahints;
    /// <summary>
    /// Activated on the game over, level complete and world map screens;
    /// AndroidFakeCloseCompleteAndGameOver decides what a press does from CurrentState.
    /// </summary>
    public GameObject[] m_fakeclosebuttons;

    /// <summary>
    /// Deactivated by DisableTouchOptionsMenu during Start.
    /// </summary>
    public GameObject[] m_disableonmac;

    // FIRE BUTTON;
    public UISlicedSprite FirePauseButtonSprite;


    // MAINMENU BUTTONS
    public GameObject m_achievementbutton;
    public GameObject m_highscorebutton;
    public GameObject m_playbutton;
    public GameObject m_shopbutton;
    public GameObject m_exitbutton;
    public GameObject m_gameservicebutton;
    public GameObject m_optionbutton;
    public GameObject m_pausecontrolsbutton;

    /// <summary>
    /// Main menu navigation order, rebuilt by SetAchievementsAvailable and
    /// SetAchievementsUnavailable.
    /// </summary>
    public GameObject[] m_mainmenubuttons;
    public GameObject[] m_playbuttons;
    /// <summary>
    /// Reordered in Start so that indices 1 and 2 are the music and SFX volume rows, which
    /// OnPadRelease relies on for left and right volume changes.
    /// </summary>
    public GameObject[] m_optionbuttons;
    public GameObject[] m_creditsbuttons;
    public GameObject[] m_controlsbuttons;
    public GameObject[] m_freemiumbuttons;
    public GameObject[] m_shopbuttons;
    public GameObject[] m_pausebuttons;
    public GameObject[] m_pausecontrolbuttons;
    public GameObject[] m_quattsbuttons;
    public GameObject[] m_quattssecondbuttons;
    public GameObject[] m_quitpopupbuttons;


    /// <summary>
    /// Runs once. It configures the option and main menu lists, swaps fonts and the background
    /// atlas by resolution, then opens the main menu behind the loading screen and registers for
    /// pad input. A Screen.width above 1024 picks the UHD fonts and the HD background; 1024 or less
    /// picks the HD fonts and the SD background. SetAchievementsUnavailable must run before
    /// ChangeToMain, because it fills the m_mainmenubuttons list that ChangeToMain selects from.
    /// </summary>
    void Start()
    {



        // HEARTRATEMONITOR
        m_heartrate.SetActive(false);

        // OPTIONS MENU
        m_optionbuttons = new GameObject[] {m_optionbuttons[0], m_Music_VolumeOptionButton, m_SFX_VolumeOptionButton, m_optionbuttons[1], m_optionbuttons[2]};
        m_Music_VolumeOptionButton.SetActive(true);
        m_SFX_VolumeOptionButton.SetActive(true);

        //GOOGLEPLAY
        m_gameservicebutton.SetActive(false);

        DisableTouchOptionsMenu();
        SetAchievementsUnavailable();

        m_shopbutton.SetActive(false);
        // Hides index 2 of the play buttons; ChangeToPlay also leaves it out of navigation.
        m_playbuttons[2].SetActive(false);

        // switch fonts;
        if (Screen.width > 1024)
        {
            GameObject WhiteHDasset = (GameObject) Resources.Load("Menu/Fonts/White/White_UHD");
            m_whitefont.replacement = WhiteHDasset.GetComponent<UIFont>();

            GameObject RetrofHDasset = (GameObject) Resources.Load("Menu/Fonts/Retro/Retro_UHD");
            m_retrofont.replacement = RetrofHDasset.GetComponent<UIFont>();

            GameObject OutlineHDasset = (GameObject) Resources.Load("Menu/Fonts/White_noout/White_noout_uhd");
            m_outlinefont.replacement = OutlineHDasset.GetComponent<UIFont>();

            // switch background;
            GameObject backgoundHDasset = (GameObject) Resources.Load("Menu/Background_hd");
            m_backgroundatlas.replacement = backgoundHDasset.GetComponent<UIAtlas>();

            GameObject WhiteIngameHDasset = (GameObject) Resources.Load("Menu/Fonts/White_60/White_60_UHD");
            m_whiteingamefont.replacement = WhiteIngameHDasset.GetComponent<UIFont>();
        }
        else
        {
            GameObject WhiteHDasset = (GameObject) Resources.Load("Menu/Fonts/White/White_HD");
            m_whitefont.replacement = WhiteHDasset.GetComponent<UIFont>();

            GameObject RetrofHDasset = (GameObject) Resources.Load("Menu/Fonts/Retro/Retro_HD");
            m_retrofont.replacement = RetrofHDasset.GetComponent<UIFont>();

            GameObject OutlineHDasset = (GameObject) Resources.Load("Menu/Fonts/White_noout/White_noout_hd");
            m_outlinefont.replacement = OutlineHDasset.GetComponent<UIFont>();

            // switch background;
            GameObject backgoundHDasset = (GameObject) Resources.Load("Menu/Background_sd");
            m_backgroundatlas.replacement = backgoundHDasset.GetComponent<UIAtlas>();

            GameObject WhiteIngameHDasset = (GameObject) Resources.Load("Menu/Fonts/White_60/White_60_HD");
            m_whiteingamefont.replacement = WhiteIngameHDasset.GetComponent<UIFont>();
        }


        // Sets MAIN state and highlights the first main menu button.
        ChangeToMain();
        LoadingScreen.Show();
        SwitchToMenu();
        // From here, pad releases reach OnPadRelease.
        Game.GetGame().MyController.SetListener(this);
        Game.GetGame().SetMenu(this);

        // Builds the retro grid once; FillRetroLevels also hides the retro screen afterwards.
        FillRetroLevels();

        m_retrocolour = new Color(1.0f, 160.0f / 255.0f, 0.0f);
    }

    /// <summary>
    /// Clears every replacement so the shared atlas and font assets stop pointing at the variants
    /// loaded at runtime once this component is disabled.
    /// </summary>
    private void OnDisable()
    {
        m_whitefont.replacement = null;
        m_retrofont.replacement = null;
        m_outlinefont.replacement = null;
        m_whiteingamefont.replacement = null;
        m_ingame.replacement = null;
        m_menuone.replacement = null;
        m_menutwo.replacement = null;
        m_backgroundatlas.replacement = null;
    }



    //RETRO LEVELSELECTION;
    void FillRetroLevels()
    {

        // Creates 32 grid buttons. Each label is "Level" plus two spaces plus a two-digit number,
        // e.g. i = 5 gives "Level  05", which SwitchToRetro parses back.
        for (int i = 1; i <= 32; i++)
        {
            // instantiate button;
            GameObject g = NGUITools.AddChild(m_retrolevelgrid.gameObject, (GameObject) Resources.Load("Menu/Prefabs/Retrobutton"));
            if (i > 9)
            {
                g.GetComponentInChildren<UILabel>().text = "Level  " + i;
            }
            else
            {
                g.GetComponentInChildren<UILabel>().text = "Level  0" + i;
            }
            // Stored at index i, so slot 0 keeps whatever the inspector assigned.
            m_retrobuttons[i] = g;
            // UIButtonMessage sends this button's clicks to this component.
            g.GetComponent<UIButtonMessage>().target = gameObject;
        }
        // Lays out the children added above in grid order.
        m_retrolevelgrid.Reposition();
        m_retroscreen.SetActive(false);
    }

    /// <summary>
    /// Leaves the menu for gameplay. It hides the menu screens and m_gameobjectstodisable, then
    /// loads the ingame atlas and texture for the screen width: the full-size texture above 1024,
    /// otherwise the half-size one. Finally it schedules an unused-asset unload.
    /// </summary>
    void SwitchToIngame()
    {
        m_mainmenu.SetActive(false);
        m_playscreen.SetActive(false);
        m_background.SetActive(false);
        m_retroscreen.SetActive(false);

        foreach (GameObject go in m_gameobjectstodisable)
        {
            go.SetActive(false);
        }

        // switch background;
        GameObject IngameHDasset;
        Texture hdTexture;
        if (Screen.width > 1024)
        {
            IngameHDasset = (GameObject) Resources.Load("Menu/Ingame/Ingame_HD");
            hdTexture = (Texture) Resources.Load("Menu/Ingame/gs_ingame_01");
        }
        else
        {
            IngameHDasset = (GameObject) Resources.Load("Menu/Ingame/Ingame_SD");
            hdTexture = (Texture) Resources.Load("Menu/Ingame/gs_ingame_01_half");
        }
        m_ingame.replacement = IngameHDasset.GetComponent<UIAtlas>();
        // The texture goes onto the replacement atlas's material after the replacement is
        // assigned, so the new atlas draws with the chosen texture.
        m_ingame.replacement.spriteMaterial.mainTexture = hdTexture;
        StartCoroutine(UnloadAssets());
    }



    /// <summary>
    /// Click handler for a retro grid entry; go is the clicked button.
    /// </summary>
    void SwitchToRetro(GameObject go)
    {
        // gotoingame, load retrolevel;
        List<string> retrolevels = Game.GetGame().GetCurrentProfile().GetGameProgress().GetUnlockedRetroLevels();

        string text = go.GetComponentInChildren<UILabel>().text;
        // Splitting on single spaces turns the double space into an empty middle item, so the
        // number sits at index 2: "Level  05" gives ["Level", "", "05"] and i = 4.
        string[] stringarray = text.Split(' ');

        // i is zero-based into the unlocked retro level list, so button n starts the nth unlocked
        // entry, and the list must hold at least n items.
        int i = System.Convert.ToInt16(stringarray[2]) - 1;

        // m_parentLevelId receives the one-based number as a string.
        Game.GetGame().m_parentLevelId = "" + (i + 1);
        SwitchToIngame();
        Game.GetGame().StartLevel(retrolevels[i], stringarray[2], 0, true);
    }

    public void PlayQuattsDemo()
    {
        // Loads the Unity scene named load.
        Application.LoadLevel("load");
    }

    public void VisitQuattsWebsite()
    {
        ChangeToMain();
        // Returns to the main menu state before opening the external page.
        Application.OpenURL("http://studio.example/quatts/");
    }

    void ShowQuattsScreen()
    {
        // PlayerPrefs keeps this value across sessions.
        PlayerPrefs.SetInt("QUATTS_SHOWN", 1);
        m_quattsScreen.SetActive(true);
        m_mainmenu.SetActive(false);
        // Makes m_quattsbuttons the navigation list.
        ChangeToQuatts();
    }

    public void HideQuattsScreen()
    {
        m_quattsScreen.SetActive(false);
        m_mainmenu.SetActive(true);
        ChangeToMain();
    }

    void ShowSecondQuattsScreen()
    {
        PlayerPrefs.DeleteKey("CAME_FROM_QUATTS");
        m_quattsSecondScreen.SetActive(true);
        m_mainmenu.SetActive(false);
        // Uses the same QUATTS state as the first screen, but with the second screen's button
        // list.
        ChangeToQuattsSecond();
    }

    public void HideSecondQuattsScreen()
    {
        m_quattsSecondScreen.SetActive(false);
        m_mainmenu.SetActive(true);
        ChangeToMain();
    }

    /// <summary>
    /// Reverse of SwitchToIngame: it reactivates m_gameobjectstodisable, loads both menu atlases
    /// and their textures for the screen width, then schedules Resources.UnloadUnusedAssets.
    /// </summary>
    void SwitchToMenu()
    {
        foreach (GameObject go in m_gameobjectstodisable)
        {
            go.SetActive(true);
        }
        // switch background;
        GameObject menuOneHDasset;
        GameObject menuTwoHDasset;

        Texture menuOneHD;
        Texture menuTwoHD;
        if (Screen.width > 1024)
        {
            menuOneHDasset = (GameObject) Resources.Load("Menu/One_HD");
            menuTwoHDasset = (GameObject) Resources.Load("Menu/Two_HD");
            menuOneHD = (Texture) Resources.Load("Menu/gs_gui_map_01");
            menuTwoHD = (Texture) Resources.Load("Menu/gs_gui_map02");
        }
        else
        {
            menuOneHDasset = (GameObject) Resources.Load("Menu/One_SD");
            menuTwoHDasset = (GameObject) Resources.Load("Menu/Two_SD");
            menuOneHD = (Texture) Resources.Load("Menu/gs_gui_map_01_half");
            menuTwoHD = (Texture) Resources.Load("Menu/gs_gui_map02_half");
        }
        m_menuone.replacement = menuOneHDasset.GetComponent<UIAtlas>();
        m_menutwo.replacement = menuTwoHDasset.GetComponent<UIAtlas>();
        m_menuone.replacement.spriteMaterial.mainTexture = menuOneHD;
        m_menutwo.replacement.spriteMaterial.mainTexture = menuTwoHD;

        StartCoroutine(UnloadAssets());
    }

    /// <summary>
    /// Only sets m_shouldshowhud, so the HUD appears on the first Update after the loading screen
    /// is gone; the Hud component is returned at once.
    /// </summary>
    public Hud ShowHud()
    {
        m_shouldshowhud = true;
        return m_hud.GetComponent<Hud>();
    }

    public void HideHud()
    {
        m_hud.SetActive(false);
    }

    /// <summary>
    /// Reloads the menu atlases, shows the play screen over the main menu and background, and takes
    /// pad input back from whichever listener had it.
    /// </summary>
    public void GoToPlay()
    {
        SwitchToMenu();
        m_background.SetActive(true);
        m_mainmenu.SetActive(true);
        m_playscreen.SetActive(true);
        ChangeToPlay();
        Game.GetGame().MyController.SetListener(this);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// The first call only sets firstrun; every later call goes to the play screen.
    /// </summary>
    public void GoToMain()
    {
        if (firstrun)
        {
            GoToPlay();
        }
        firstrun = true;
    }

    /// <summary>
    /// Shows the level intro card for a fixed time, e.g. levelid "2-3" and 4 lives give "Level 2-3"
    /// and "x 4". At 2.2 s NotifyGameStartScreenClose stops the audio and lets the game continue;
    /// at 3.5 s the card is hidden.
    /// </summary>
    public void SetLevelStartScreen(string levelid, int livecount)
    {
        IsLevelStartScreenShowing = true;

        m_background.SetActive(true);
        m_levelstart.SetActive(true);


        m_levelstart_levelid.text = "Level " + levelid;
        m_levelstart_lifecount.text = "x " + livecount;

        // levelstartmessage;

        Invoke("NotifyGameStartScreenClose", 2.2f);
        Invoke("HideLevelStartScreen", 3.5f);
        CurrentState = MenuState.LEVEL_START;
    }

    /// <summary>
    /// Invoked by name from SetLevelStartScreen; it stops music and sounds before calling
    /// Game.ExitStartScreen.
    /// </summary>
    void NotifyGameStartScreenClose()
    {
        Managers.AudioPlayer.StopTrack();
        Managers.AudioPlayer.StopAllSounds();
        Game.GetGame().ExitStartScreen();
    }

    /// <summary>
    /// Public, so it can also be called before the 3.5 s Invoke runs; it clears
    /// IsLevelStartScreenShowing.
    /// </summary>
    public void HideLevelStartScreen()
    {
        m_background.SetActive(false);
        m_levelstart.SetActive(false);
        IsLevelStartScreenShowing = false;
    }


    public void RestorePurchases()
    {
        ShopManager.Restore();
    }

    /// <summary>
    /// sender must carry a ShopButton. Nothing happens when that pack is already unlocked on the
    /// current profile.
    /// </summary>
    public void BuyLevelPack(GameObject sender)
    {
        int packid = sender.GetComponent<ShopButton>().m_levelpackid;
        if (!Game.GetGame().GetCurrentProfile().IsLevelPackUnlocked(packid))
        {
            // Subscribes before buying so the asynchronous reply reaches OnLevelPackResponse;
            // m_currentlevelpack carries the pack id over to it.
            ShopManager.OnShopResponse += new ShopManager.ShopEvent(OnLevelPackResponse);
            m_currentlevelpack = packid;
            ShopManager.Buy("lvlpack_1");
        }
    }

    /// <summary>
    /// On success, unsubscribes this handler and unlocks the pack saved in m_currentlevelpack; an
    /// unsuccessful reply changes nothing.
    /// </summary>
    void OnLevelPackResponse(bool success, string message)
    {
        if (success)
        {

            ShopManager.OnShopResponse -= new ShopManager.ShopEvent(OnLevelPackResponse);
            Game.GetGame().GetCurrentProfile().UnlockLevelpack(m_currentlevelpack);
        }
    }

    /// <summary>
    /// Hides the label after the given number of seconds; it must be started with StartCoroutine.
    /// </summary>
    System.Collections.IEnumerator HideItunesLabelAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        m_ituneslabel.Hide();
    }

    #region Google+ Related Methods;

    public void TryGoogleLogin()
    {
    }


    #endregion

    /// <summary>
    /// Deactivates every object listed in m_disableonmac; called from Start.
    /// </summary>
    void DisableTouchOptionsMenu()
    {
        foreach (GameObject go in m_disableonmac)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Orders main menu navigation play, highscore, options, exit and moves a smaller play button
    /// up. Unlike SetAchievementsUnavailable, it does not update m_currentbuttons, so the new order
    /// takes effect at the next ChangeToMain or CloseHighscoreToMain.
    /// </summary>
    public void SetAchievementsAvailable()
    {
        m_mainmenubuttons = new GameObject[] {m_playbutton, m_highscorebutton, m_optionbutton, m_exitbutton};
        m_achievementbutton.SetActive(true);
        m_highscorebutton.SetActive(true);
        m_playbutton.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        m_shopbutton.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        m_playbutton.transform.localPosition = new Vector3(309, 201, 0);
        m_shopbutton.transform.localPosition = new Vector3(557, -394, 0);
    }

    /// <summary>
    /// Restores full-size play and shop buttons at their other positions and orders main menu
    /// navigation play, options, highscore, exit. m_currentbuttons follows the new list at once
    /// only when already in MAIN state.
    /// </summary>
    public void SetAchievementsUnavailable()
    {
        m_achievementbutton.SetActive(false);
        m_highscorebutton.SetActive(false);
        m_playbutton.transform.localScale = new Vector3(1f, 1f, 1);
        m_shopbutton.transform.localScale = new Vector3(1f, 1f, 1);
        m_playbutton.transform.localPosition = new Vector3(309, 33, 0);
        m_shopbutton.transform.localPosition = new Vector3(321, -501, 0);

        m_highscorebutton.SetActive(true);
        m_mainmenubuttons = new GameObject[] {m_playbutton, m_optionbutton, m_highscorebutton, m_exitbutton};
        if (CurrentState == MenuState.MAIN)
        {
            m_currentbuttons = m_mainmenubuttons;
        }

    }



    /// <summary>
    /// Takes pad input back from gameplay and shows game over over the background. It swaps the
    /// hint objects for the fake close buttons and enters GAME_OVER, where a jump calls
    /// HideGameOverScreen.
    /// </summary>
    public void ShowGameOverScreen()
    {
        Game.GetGame().MyController.SetListener(this);

        m_gameover.SetActive(true);
        m_background.SetActive(true);

        foreach (GameObject go in m_ouyahints)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in m_fakeclosebuttons)
        {
            go.SetActive(true);
        }

        CurrentState = MenuState.GAME_OVER;
    }

    /// <summary>
    /// Classic mode levels go back to the retro level selection task; any other level goes back to
    /// the world map. In both cases the screen closes and the state becomes GAME.
    /// </summary>
    public void HideGameOverScreen()
    {
        if (Game.GetGame().GetCurrentLevel().IsClassicModeLevel())
        {
            Game.GetGame().SetGoToRetroLevelSelectionTask();
            m_gameover.SetActive(false);
            m_background.SetActive(false);
            CurrentState = MenuState.GAME;
        }
        else
        {
            // to the map;
            Game.GetGame().GoToMap();
            m_gameover.SetActive(false);
            m_background.SetActive(false);
            CurrentState = MenuState.GAME;
        }
    }

    /// <summary>
    /// Reaches the retro screen after ChangeToRetro's half-second delay.
    /// </summary>
    void SkipToRetro()
    {
        ChangeToRetro();
    }

    /// <summary>
    /// Opens the level complete summary and starts its counter: Summarize waits 1 s, then moves up
    /// to 5 time units per frame into the score. Which buttons are offered depends on the current
    /// level id.
    /// </summary>
    public void SetLevelCompleteScreen(int score, int lefttime, int lives)
    {

        Game.GetGame().MyController.SetListener(this);

        // Length of the SUMMARY_WAITING phase in seconds.
        m_waitingstart = 1f;
        m_timeleft = lefttime;
        m_basescore = score;

        m_levelcomplete_time.text = m_timeleft.ToString();
        m_levelcomplete_score.text = m_basescore.ToString();
        m_levelcomplete_lives.text = "x " + lives;

        // From here OnPadRelease ignores input until the count finishes.
        CurrentSummary = SummaryState.SUMMARY_WAITING;

        m_levelcomplete.SetActive(true);
        m_background.SetActive(true);

        // hide continue to next level on last level of a level pack;
        string levelid = Game.GetGame().GetCurrentLevelId();
        // Ids are split on '-', e.g. "2-3" gives ["2", "3"].
        string[] ids = levelid.Split(new char[] {'-'});
        if (ids.Length > 1)
        {
            string subid = ids[1];

            // Offers only continue-to-map when the second part is 10, 9 or 0, when the first part
            // is 10, or when the id is 1-1. E.g. "2-9" hides continue while "2-3" shows it.
            if (subid == "10" || subid == "9" || subid == "0" || ids[0] == "10" || (subid == "1" && ids[0] == "1"))
            {
                m_currentbuttons = new GameObject[] {m_continueToMapButton};
                m_continuebutton.SetActive(false);
            }
            else
            {
                m_currentbuttons = new GameObject[] {m_continuebutton, m_continueToMapButton};
                m_continuebutton.SetActive(true);
            }
        }
        else
        {
            // Ids without a '-' also get only continue-to-map.
            m_currentbuttons = new GameObject[] {m_continueToMapButton};
            m_continuebutton.SetActive(false);
        }

        // Selection starts on the first entry, which is continue when it is present.
        m_currentbutton = 0;
        ChangeActiveButton();

        foreach (GameObject go in m_ouyahints)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in m_fakeclosebuttons)
        {
            go.SetActive(true);
        }

        CurrentState = MenuState.LEVEL_COMPLETE;
    }





    /// <summary>
    /// Stores classic controls on the current profile; ChangeToTap stores the opposite.
    /// </summary>
    public void ChangeToClassic()
    {
        Game.GetGame().GetCurrentProfile().SetClassicControl(true);
    }

    public void ChangeToTap()
    {
        Game.GetGame().GetCurrentProfile().SetClassicControl(false);
    }


    public void OpenAchievements()
    {
    }

    /// <summary>
    /// Enters the highscore state, whose only button is m_SteamHighscoreBackButton, and asks the
    /// SteamHighscore component to show the leaderboard.
    /// </summary>
    public void OpenHighscore()
    {
        ChangeToHighscore();
        m_SteamHighscore.GetComponent<SteamHighscore>().ShowLeaderboard();
    }

    public void ShowAlpha()
    {
        m_alpha.SetActive(true);
    }

    public void AlphaFinished()
    {
        m_alpha.SetActive(false);
    }

    public void HideWorldmap()
    {
        m_worldmap.SetActive(false);
    }

    /// <summary>
    /// Shows the map with the same hint and close-button swap as the game over and level complete
    /// screens.
    /// </summary>
    public void ShowWorldmap()
    {
        m_worldmap.SetActive(true);

        foreach (GameObject go in m_ouyahints)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in m_fakeclosebuttons)
        {
            go.SetActive(true);
        }
    }


    /// <summary>
    /// Click target for the fake close buttons. In GAME it sends a fire release to the world map,
    /// and on level complete it ends the summary. In any other state it acts as a jump release
    /// through OnPadRelease, so it is ignored while the loading screen is up or the count is
    /// running.
    /// </summary>
    public void AndroidFakeCloseCompleteAndGameOver()
    {
        if (CurrentState == MenuState.GAME)
        {
            Game.GetGame().GetWorldMap().OnPadRelease(DPadKey.KEY_FIRE);
        }
        else if (CurrentState == MenuState.LEVEL_COMPLETE)
        {
            EndLevelComplete();
        }
        else
        {
            OnPadRelease(DPadKey.KEY_JUMP);
        }
    }



    /// <summary>
    /// Starts the level after the current one, using GetNextLevelID and the world map's m_levels,
    /// then hides the level complete screen; CurrentState is not changed here.
    /// </summary>
    public void ContinueToNextLevel()
    {
        Debug.Log("GoNextLevel");
        string levelid = GetNextLevelID(Game.GetGame().GetCurrentLevelId());
        string levelname = GetNextLevelName(levelid);

        Game.GetGame().StartLevel(levelname, levelid);
        m_levelcomplete.SetActive(false);
    }



    /// <summary>
    /// Looks up levelId in the world map's m_levels and returns that entry's name.
    /// </summary>
    string GetNextLevelName(string levelId)
    {
        return Game.GetGame().GetWorldMap().m_levels[levelId].name;
    }

    /// <summary>
    /// Expects two '-'-separated numbers. A second part of 9 or more rolls over to the next first
    /// part with 0, e.g. "3-4" gives "3-5" and "3-9" gives "4-0".
    /// </summary>
    string GetNextLevelID(string levelId)
    {
        string[] p = levelId.Split(new char[] {'-'});
        if (Convert.ToInt32(p[1]) >= 9)
        {
            p[1] = "0";
            p[0] = "" + (Convert.ToInt32(p[0]) + 1);
        }
        else
        {
            p[1] = "" + (Convert.ToInt32(p[1]) + 1);
        }
        levelId = p[0] + "-" + p[1];
        return levelId;
    }


    /// <summary>
    /// BroadcastMessage without DontRequireReceiver makes Unity log an error if nothing under this
    /// button handles Hover.
    /// </summary>
    void Music_VolumeAdjusting()
    {
        m_adjust_Music_Volume = true;
        m_Music_VolumeOptionButton.BroadcastMessage("Hover", m_adjust_Music_Volume);
    }

    void SFX_VolumeAdjusting()
    {
        m_adjust_SFX_Volume = true;
        m_SFX_VolumeOptionButton.BroadcastMessage("Hover", m_adjust_SFX_Volume);
    }

    /// <summary>
    /// Clears both adjust flags and removes the hover from both volume rows; called when entering
    /// options, main, controls and credits.
    /// </summary>
    void DisableVolumeAdjusting()
    {
        m_adjust_Music_Volume = false;
        m_Music_VolumeOptionButton.BroadcastMessage("Hover", false, SendMessageOptions.DontRequireReceiver);
        m_adjust_SFX_Volume = false;
        m_SFX_VolumeOptionButton.BroadcastMessage("Hover", false, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Syncs the audio player's volume scroll position before navigation starts on the first
    /// option.
    /// </summary>
    public void ChangeToOptions()
    {
        Managers.AudioPlayer.SetVolumeScrollPosition();
        DisableVolumeAdjusting();
        CurrentState = MenuState.OPTIONS;
        m_currentbuttons = m_optionbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    /// <summary>
    /// Also hides the freemium popup; it uses whatever order m_mainmenubuttons has at the time.
    /// </summary>
    public void ChangeToMain()
    {
        DisableVolumeAdjusting();
        m_freemiumpopup.SetActive(false);
        CurrentState = MenuState.MAIN;
        m_currentbuttons = m_mainmenubuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    public void ChangeToQuatts()
    {
        CurrentState = MenuState.QUATTS;
        m_currentbuttons = m_quattsbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    public void ChangeToQuattsSecond()
    {
        CurrentState = MenuState.QUATTS;
        m_currentbuttons = m_quattssecondbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    public void ChangeToShop()
    {
        CurrentState = MenuState.SHOP;
        m_currentbuttons = m_shopbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    /// <summary>
    /// Navigation uses play buttons 0, 1 and 3, skipping index 2, which Start hides; m_playbuttons
    /// needs at least four entries.
    /// </summary>
    public void ChangeToPlay()
    {
        CurrentState = MenuState.PLAY;
        m_currentbuttons = new GameObject[] {m_playbuttons[0], m_playbuttons[1], m_playbuttons[3]};
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    public void ChangeToControls()
    {
        DisableVolumeAdjusting();
        CurrentState = MenuState.OPTIONS_CONTROL;
        m_currentbuttons = m_controlsbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    /// <summary>
    /// A single-button list, so the arrow keys find nothing to move to, and jump, fire or escape
    /// press the back button.
    /// </summary>
    public void ChangeToHighscore()
    {
        CurrentState = MenuState.STEAMHIGHSCORE;
        m_currentbuttons = new GameObject[] {m_SteamHighscoreBackButton};
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    public void ChangeToCredits()
    {
        DisableVolumeAdjusting();
        CurrentState = MenuState.OPTIONS_CREDIT;
        m_currentbuttons = m_creditsbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    /// <summary>
    /// Called from EscapeButtonPressed after m_quitpopup is shown; CloseQuitPopup returns to main.
    /// </summary>
    public void ChangeToQuitPopup()
    {
        CurrentState = MenuState.QUIT;
        m_currentbuttons = m_quitpopupbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    /// <summary>
    /// Toggles pause, and the level's ToggleEscapeKey runs in both directions. Entering pause takes
    /// pad input and lists pause buttons 0, 1 and 3 for classic levels, hiding button 2, or 0 to 3
    /// otherwise. Leaving pause hands input back to the current level.
    /// </summary>
    public void ChangeToPause()
    {
        Game.GetGame().GetCurrentLevel().ToggleEscapeKey();

        if (CurrentState != MenuState.GAME_PAUSE)
        {
            CurrentState = MenuState.GAME_PAUSE;
            Game.GetGame().MyController.SetListener(this);
            m_background.SetActive(true);
            GameObject[] pb;

            if (Game.GetGame().GetCurrentLevel().IsClassicModeLevel())
            {
                pb = new GameObject[] {m_pausebuttons[0], m_pausebuttons[1], m_pausebuttons[3]};
                m_pausebuttons[2].SetActive(false);
                m_pausecontrolsbutton.SetActive(true);
            }
            else
            {
                pb = new GameObject[] {m_pausebuttons[0], m_pausebuttons[1], m_pausebuttons[2], m_pausebuttons[3]};
                m_pausebuttons[2].SetActive(true);
                m_pausecontrolsbutton.SetActive(true);
            }

            // Pause navigation uses this list; CloseControlsToPause builds the same one.
            m_currentbuttons = pb;
            m_currentbutton = 0;
            ChangeActiveButton();
        }
        else
        {
            m_background.SetActive(false);
            CurrentState = MenuState.GAME;
            Game.GetGame().MyController.SetListener(Game.GetGame().GetCurrentLevel());
        }
    }

    /// <summary>
    /// Classic levels release the level and queue the retro selection; other levels go to the map.
    /// The state becomes GAME in both cases.
    /// </summary>
    public void GoFromPauseToWorldmap()
    {
        if (Game.GetGame().GetCurrentLevel().IsClassicModeLevel())
        {
            Game.GetGame().ReleaseLevel();
            Game.GetGame().SetGoToRetroLevelSelectionTask();
            CurrentState = MenuState.GAME;
        }
        else
        {
            Game.GetGame().GoToMap();
            CurrentState = MenuState.GAME;
        }
    }

    /// <summary>
    /// Removes the hover from the highlighted pause button, shows the loading screen and goes to
    /// the play screen. Fire is pressed 0.005 s later; in PLAY state that clicks the last play
    /// button in navigation.
    /// </summary>
    public void GoFromPauseToMainMenu()
    {
        m_currentbuttons[m_currentbutton].BroadcastMessage("Hover", false, SendMessageOptions.DontRequireReceiver);
        LoadingScreen.Show();
        Game.GetGame().GoToPlayScreen();
        GoToPlay();
        StartCoroutine(PressFireButtonWithDelay(0.005f));



    }


    // fix for missing loadingscreen position;
    public IEnumerator PressFireButtonWithDelay(float seconds)
    {
        // FireButtonpressed acts on whatever CurrentState is when the wait ends.
        yield return new WaitForSeconds(seconds);
        FireButtonpressed();
    }

    /// <summary>
    /// Hides the HUD while the pause controls screen is open; CloseControlsToPause shows it again.
    /// </summary>
    public void OpenControlsFromPause()
    {
        m_hud.SetActive(false);
        CurrentState = MenuState.GAME_PAUSE_CONTROLS;
        m_currentbuttons = m_pausecontrolbuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    /// <summary>
    /// Returns to pause with index 0 highlighted; for non-classic levels the whole m_pausebuttons
    /// array becomes the list.
    /// </summary>
    public void CloseControlsToPause()
    {
        m_hud.SetActive(true);
        CurrentState = MenuState.GAME_PAUSE;
        m_currentbuttons = m_pausebuttons;
        if (Game.GetGame().GetCurrentLevel().IsClassicModeLevel())
        {
            m_currentbuttons = new GameObject[] {m_pausebuttons[0], m_pausebuttons[1], m_pausebuttons[3]};
        }
        m_currentbutton = 0;
        ChangeActiveButton();
    }

    public void CloseHighscoreToMain()
    {
        CurrentState = MenuState.MAIN;
        m_currentbuttons = m_mainmenubuttons;
        m_currentbutton = 0;
        ChangeActiveButton();
    }



    /// <summary>
    /// Sets GAME, goes to the map and switches to the ingame atlases.
    /// </summary>
    public void ChangeToGame()
    {
        CurrentState = MenuState.GAME;
        Game.GetGame().GoToMap();
        SwitchToIngame();
    }

    /// <summary>
    /// Proceeds only if the profile reports level pack 1's status as true; isOtherWorld is set
    /// before entering the game.
    /// </summary>
    public void ChangeToNewworld()
    {
        if (Game.GetGame().GetCurrentProfile().GetLevelPackStatus(1))
        {
            Game.GetGame().isOtherWorld = true;
            ChangeToGame();
        }
    }

    /// <summary>
    /// On the first game start it plays the intro instead; BlendingFinished later starts the
    /// opening level.
    /// </summary>
    public void ChangeToNormal()
    {
        if (!Game.GetGame().m_firstGameStart)
        {
            Game.GetGame().isOtherWorld = false;
            ChangeToGame();
        }
        else
        {
            StartIntro();
        }
    }

    /// <summary>
    /// Hides the menu screens and loads the ingame atlas for the screen width as SwitchToIngame
    /// does, but leaves m_gameobjectstodisable active. It then plays the intro track and shows
    /// Intro.
    /// </summary>
    public void StartIntro()
    {
        m_mainmenu.SetActive(false);
        m_playscreen.SetActive(false);
        m_background.SetActive(false);
        m_retroscreen.SetActive(false);

        // switch background;
        GameObject IngameHDasset;
        Texture hdTexture;
        if (Screen.width > 1024)
        {
            IngameHDasset = (GameObject) Resources.Load("Menu/Ingame/Ingame_HD");
            hdTexture = (Texture) Resources.Load("Menu/Ingame/gs_ingame_01");
        }
        else
        {
            IngameHDasset = (GameObject) Resources.Load("Menu/Ingame/Ingame_SD");
            hdTexture = (Texture) Resources.Load("Menu/Ingame/gs_ingame_01_half");
        }
        m_ingame.replacement = IngameHDasset.GetComponent<UIAtlas>();
        m_ingame.replacement.spriteMaterial.mainTexture = hdTexture;
        StartCoroutine(UnloadAssets());

        Managers.AudioPlayer.StopTrack();
        Managers.AudioPlayer.PlayTrack("music_26");
        Intro.SetActive(true);
    }

    /// <summary>
    /// Makes the same atlas switch as StartIntro, then releases the current level with true, stops
    /// all sounds and plays the outro track.
    /// </summary>
    public void StartOutro()
    {
        m_mainmenu.SetActive(false);
        m_playscreen.SetActive(false);
        m_background.SetActive(false);
        m_retroscreen.SetActive(false);

        // switch background;
        GameObject IngameHDasset;
        Texture hdTexture;
        if (Screen.width > 1024)
        {
            IngameHDasset = (GameObject) Resources.Load("Menu/Ingame/Ingame_HD");
            hdTexture = (Texture) Resources.Load("Menu/Ingame/gs_ingame_01");
        }
        else
        {
            IngameHDasset = (GameObject) Resources.Load("Menu/Ingame/Ingame_SD");
            hdTexture = (Texture) Resources.Load("Menu/Ingame/gs_ingame_01_half");
        }
        m_ingame.replacement = IngameHDasset.GetComponent<UIAtlas>();
        m_ingame.replacement.spriteMaterial.mainTexture = hdTexture;
        StartCoroutine(UnloadAssets());

        Game.GetGame().ReleaseLevel(true);

        Managers.AudioPlayer.StopAllSounds();

        Managers.AudioPlayer.PlayTrack("music_27");
        Outro.SetActive(true);
    }

    /// <summary>
    /// Shows the options and credits screens and restarts the credits scroll from the top with its
    /// own track. After 30 s, EndCreditsFinished returns to the main menu.
    /// </summary>
    public void OutroFinished()
    {
        Managers.AudioPlayer.StopTrack();
        LoadingScreen.Show();

        Outro.SetActive(false);
        m_optionscreen.SetActive(true);
        m_creditsscreen.SetActive(true);

        Managers.AudioPlayer.StopAllSounds();
        Managers.AudioPlayer.PlayTrack("music_17");

        CreditsText.BroadcastMessage("ResetScroll", SendMessageOptions.DontRequireReceiver);
        CreditsText.BroadcastMessage("StartScroll", SendMessageOptions.DontRequireReceiver);

        Invoke("EndCreditsFinished", 30);
    }

    void EndCreditsFinished()
    {
        Managers.AudioPlayer.StopTrack();
        LoadingScreen.Show();
        Game.GetGame().GoToMainMenu();
    }

    /// <summary>
    /// Called when the intro ends; it hides the intro and starts the opening level with id Start.
    /// </summary>
    public void BlendingFinished()
    {
        Intro.SetActive(false);
        Game.GetGame().StartLevel("giana_start", "Start", 0, false);
    }

    public void ChangeToFreemium()
    {
    }

    /// <summary>
    /// Only sets GAME state; no screen is shown or hidden.
    /// </summary>
    public void BackToMap()
    {
        CurrentState = MenuState.GAME;
    }

    /// <summary>
    /// Deferred, so the retro screen opens half a second later through RetroDelay.
    /// </summary>
    public void ChangeToRetro()
    {
        StartCoroutine(RetroDelay());
    }

    /// <summary>
    /// After 0.5 s it shows the retro grid in place of the play screen. It selects index 1, the
    /// first level, because index 0 is the left-hand entry.
    /// </summary>
    private System.Collections.IEnumerator RetroDelay()
    {
        yield return new WaitForSeconds(0.5f);

        CurrentState = MenuState.RETRO;

        m_retroscreen.SetActive(true);
        m_playscreen.SetActive(false);

        m_currentbuttons = m_retrobuttons;
        m_currentbutton = 1;
        ChangeActiveButton();
    }

    /// <summary>
    /// Forgets the remembered retro level, scrolls the grid back to the top and returns to the play
    /// screen state.
    /// </summary>
    public void ExitRetro()
    {
        m_lastretrolevel = 0;
        // snap panel to top;
        m_retrogridpanel.ResetPosition();
        m_retroscreen.SetActive(false);
        m_playscreen.SetActive(true);
        ChangeToPlay();
    }


    #region touchevents;

    /// <summary>
    /// Pointer hover handler that highlights Obj if it is in the current list; nothing changes when
    /// Obj is already selected.
    /// </summary>
    public void MouseEnteredMenuElement(GameObject Obj)
    {
        int index = Array.FindIndex(m_currentbuttons, delegate(GameObject o) { return o == Obj; });
        if (index != -1)
        {
            if (m_currentbutton != index)
            {
                m_currentbutton = index;
                ChangeActiveButton();
            }
        }
        else
        {

            // Falls back to the parent so that hovering a child of a listed button still selects
            // that button; Obj needs a parent here.
            index = Array.FindIndex(m_currentbuttons, delegate(GameObject o) { return o == Obj.transform.parent.gameObject; });

            if (index != -1)
            {
                if (m_currentbutton != index)
                {
                    m_currentbutton = index;
                    ChangeActiveButton();
                }
            }
            else
            {
                Debug.Log("Menu Element not in the CurrentButtonsList " + Obj.name + " " + index);
            }
        }
    }



    #endregion


    #region Dpad Manager;

    /// <summary>
    /// Outside RETRO, sends Hover true to the selected button and Hover false to all others,
    /// children included. In RETRO, it colours the selected label orange and the rest white, so
    /// every retro entry needs a UILabel child.
    /// </summary>
    void ChangeActiveButton()
    {
        if (CurrentState != MenuState.RETRO)
        {
            for (int i = 0; i < m_currentbuttons.Length; i++)
            {
                if (i == m_currentbutton)
                {
                    m_currentbuttons[i].gameObject.BroadcastMessage("Hover", true, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    m_currentbuttons[i].gameObject.BroadcastMessage("Hover", false, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_currentbuttons.Length; i++)
            {
                if (i == m_currentbutton)
                {
                    m_currentbuttons[i].GetComponentInChildren<UILabel>().color = m_retrocolour;
                }
                else
                {
                    m_currentbuttons[i].GetComponentInChildren<UILabel>().color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Moves the selection toward Direction. From a point 0.05 units past the current button, it
    /// picks the nearest other button lying beyond that point on the pressed axis: y for up and
    /// down, x otherwise. If none lies beyond, tmpbutton stays the current button and the selection
    /// does not change.
    /// </summary>
    void SwitchButton(Vector3 Direction)
    {
        GameObject tmpbutton = m_currentbuttons[m_currentbutton];
        // The offset means buttons within 0.05 of the current one on the pressed axis do not count
        // as beyond it.
        Vector3 tmpfromPos = m_currentbuttons[m_currentbutton].transform.position + Direction * 0.05f;
        Vector3 curPos = Vector3.zero;
        // Starts above any expected distance so the first qualifying button is always taken.
        float distance = 99999.9f;
        float currentdistance = 0.0f;

        if (Direction.x == 0)
        {
            foreach (GameObject go in m_currentbuttons)
            {
                curPos = go.transform.position;
                currentdistance = Vector3.Distance(curPos, tmpfromPos);
                if (go != m_currentbuttons[m_currentbutton])
                {
                    if (Direction.y > 0)
                    {
                        if (curPos.y > tmpfromPos.y)
                        {
                            if (currentdistance < distance)
                            {
                                distance = currentdistance;
                                tmpbutton = go;
                            }
                        }
                    }
                    else
                    {
                        if (curPos.y < tmpfromPos.y)
                        {
                            if (currentdistance < distance)
                            {
                                distance = currentdistance;
                                tmpbutton = go;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (GameObject go in m_currentbuttons)
            {
                curPos = go.transform.position;
                currentdistance = Vector3.Distance(curPos, tmpfromPos);
                if (go != m_currentbuttons[m_currentbutton])
                {
                    if (Direction.x > 0)
                    {
                        if (curPos.x > tmpfromPos.x)
                        {
                            if (currentdistance < distance)
                            {
                                distance = currentdistance;
                                tmpbutton = go;
                            }
                        }
                    }
                    else
                    {
                        if (curPos.x < tmpfromPos.x)
                        {
                            if (currentdistance < distance)
                            {
                                distance = currentdistance;
                                tmpbutton = go;
                            }
                        }
                    }
                }
            }
        }

        if (tmpbutton != null)
        {
            m_currentbutton = Array.IndexOf(m_currentbuttons, tmpbutton);

			
			ChangeActiveButton ();
			if (CurrentState == MenuState.RETRO)
			{
				if(m_currentbutton!=0) // cheat;
				{
					// Scrolls the retro grid so the selected row is in view: index 3 gives y = 3 *
					// 93.5 - 17.5 = 263, and the panel moves by the difference from its current
					// local position. Index 0 skips the scroll.
					float toready=m_currentbutton*93.5f-17.5f;
					Vector3 panelmoment= new Vector3(0,toready,0)-m_retrogridpanel.transform.localPosition;
					m_retrogridpanel.MoveRelative(panelmoment);
					
				}
			}
        }
    }


    /// <summary>
    /// Brings the menu camera to depth 0, remembers the map and takes pad input; CloseFreemiumPopup
    /// sets the depth to -2 and hands input back to that map.
    /// </summary>
    void OpenFreemiumPopup(WorldMap wm)
    {
        MenuCamera.depth = 0;
        m_currentmap = wm;
        Game.GetGame().MyController.SetListener(this);
        m_freemiumpopup.SetActive(true);
    }

    void CloseFreemiumPopup()
    {
        MenuCamera.depth = -2;
        Game.GetGame().MyController.SetListener(m_currentmap);
        m_currentmap = null;
        m_freemiumpopup.SetActive(false);
    }

    public void CloseQuitPopup()
    {
        ChangeToMain();
    }

    /// <summary>
    /// Subscribes BuyFullResponse before requesting the full-version purchase.
    /// </summary>
    void BuyFull()
    {
        ShopManager.OnShopResponse += new ShopManager.ShopEvent(BuyFullResponse);
        ShopManager.Buy("com_calravel_gianasisters_full");
    }
	
    /// <summary>
    /// On success it unlocks the full version on the profile and unsubscribes. Only in FREEMIUM
    /// state does it also close the popup, release the remembered map, set the last played id to
    /// 2-1 and return to the play screen behind the loading screen.
    /// </summary>
    void BuyFullResponse(bool success, string message)
    {
        if (success)
        {
            Game.GetGame().GetCurrentProfile().BuyFullVersion();
            ShopManager.OnShopResponse -= new ShopManager.ShopEvent(BuyFullResponse);
            if (CurrentState == MenuState.FREEMIUM)
            {
                m_freemiumpopup.SetActive(false);
                LoadingScreen.Show();
                m_currentmap.Release();
                GameProgress.LastPlayedId = "2-1";
                Game.GetGame().MyController.SetListener(this);
                Game.GetGame().GoToPlayScreen();
                StartCoroutine(ReloadMap());
				
            }
        }
    }
    System.Collections.IEnumerator ReloadMap()
    {
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Moves the selection down the list and wraps from the last index back to 0; in RETRO it also
    /// scrolls the grid as SwitchButton does.
    /// </summary>
    void SelectActiveButtonDown()
    {
        m_currentbutton += 1;
        if (m_currentbutton >= m_currentbuttons.Length)
        {
            m_currentbutton = 0;
        }
        ChangeActiveButton();
        if (CurrentState == MenuState.RETRO)
        {
            if (m_currentbutton != 0) // cheat;
            {
                float toready = m_currentbutton * 93.5f - 17.5f;
                Vector3 panelmoment = new Vector3(0, toready, 0) - m_retrogridpanel.transform.localPosition;
                m_retrogridpanel.MoveRelative(panelmoment);
            }
        }
    }

    /// <summary>
    /// Mirror of SelectActiveButtonDown, with index 0 wrapping to the last entry.
    /// </summary>
    void SelectActiveButtonUp()
    {
        m_currentbutton -= 1;
        if (m_currentbutton < 0)
        {
            m_currentbutton = (m_currentbuttons.Length - 1);
        }
        ChangeActiveButton();
        if (CurrentState == MenuState.RETRO)
        {
            if (m_currentbutton != 0) // cheat;
            {
                float toready = m_currentbutton * 93.5f - 17.5f;
                Vector3 panelmoment = new Vector3(0, toready, 0) - m_retrogridpanel.transform.localPosition;
                m_retrogridpanel.MoveRelative(panelmoment);
            }
        }

    }

    /// <summary>
    /// Left jumps from the level list to index 0 and remembers the level. Right returns to the
    /// remembered level, or to index 1 if none is remembered. Pressing left while already at 0
    /// stores 0.
    /// </summary>
    void ChangeRetroCat(bool left)
    {
        // from rightcat to leftcat switch buttoncount/buttons;
        if (left)
        {
            m_lastretrolevel = m_currentbutton;
            m_currentbutton = 0;
            ChangeActiveButton();
        }
        else
        {
            m_currentbutton = (m_lastretrolevel != 0) ? m_lastretrolevel : 1;
            ChangeActiveButton();
        }
    }

    /// <summary>
    /// Broadcasts OnClick to the highlighted button and its children, with no error when none
    /// handles it.
    /// </summary>
    void PressActiveButton()
    {
        m_currentbuttons[m_currentbutton].BroadcastMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    // DPAD METHODS;
    public void OnPadPress(DPadKey key)
    {
    }

    /// <summary>
    /// Ignores every key while the loading screen is up or the score count is waiting or counting.
    /// In OPTIONS, left and right change music volume on index 1 and SFX volume on index 2 by 0.1.
    /// Other keys go to their handlers, with pause and escape sharing one.
    /// </summary>
    public void OnPadRelease(DPadKey key)
    {
        if (!LoadingScreenShown && CurrentSummary != SummaryState.SUMMARY_COUNTING && CurrentSummary != SummaryState.SUMMARY_WAITING)
        {
            switch (key)
            {
                case DPadKey.KEY_RIGHT:
                    if (CurrentState == MenuState.OPTIONS && m_currentbutton == 2)
                    {
                        Managers.AudioPlayer.AdjustSFXVolume(0.1f);
                    }
                    else if (CurrentState == MenuState.OPTIONS && m_currentbutton == 1)
                    {
                        Managers.AudioPlayer.AdjustMusicVolume(0.1f);
                    }
                    else
                    {
                        RightButtonPressed();
                    }
                    break;
                case DPadKey.KEY_LEFT:
                    if (CurrentState == MenuState.OPTIONS && m_currentbutton == 2)
                    {
                        Managers.AudioPlayer.AdjustSFXVolume(-0.1f);
                    }
                    else if (CurrentState == MenuState.OPTIONS && m_currentbutton == 1)
                    {
                        Managers.AudioPlayer.AdjustMusicVolume(-0.1f);
                    }
                    else
                    {
                        LeftButtonPressed();
                    }
                    break;
                case DPadKey.KEY_LOOKUP:
                    UpButtonPressed();
                    break;
                case DPadKey.KEY_LOOKDOWN:
                    DownButtonPressed();
                    break;
                case DPadKey.KEY_JUMP:
                    JumpButtonPressed();
                    break;
                case DPadKey.KEY_PAUSE:
                case DPadKey.KEY_ESCAPE:
                    EscapeButtonPressed();
                    break;
                case DPadKey.KEY_FIRE:
                    FireButtonpressed();
                    break;
            }
        }
    }

    // SWIPE METHODS;
    public void Swipe(SwipeDirection dir, int delta)
    {
    }

    public void SwipeEnd(SwipeDirection dir)
    {
    }





    #endregion


    /// <summary>
    /// Each frame, reveals a pending HUD first, then advances the level complete count.
    /// </summary>
    void Update()
    {
        Checkforhud();
        Summarize();
    }

    /// <summary>
    /// Waits 0.1 s so the unload runs after the caller has switched the atlas replacements.
    /// </summary>
    IEnumerator UnloadAssets()
    {
        yield return new WaitForSeconds(0.1f);
        Resources.UnloadUnusedAssets();
    }

    void Checkforhud()
    {
        if (m_shouldshowhud)
        {
            if (!LoadingScreenShown)
            {
                m_shouldshowhud = false;
                m_hud.SetActive(true);
            }
        }
    }


    /// <summary>
    /// If counting is still running, it finishes at once so the full score is saved. It then goes
    /// to the map and hides the summary.
    /// </summary>
    void EndLevelComplete()
    {
        CurrentState = MenuState.GAME;
        Managers.AudioPlayer.StopTrack();
        if (CurrentSummary == SummaryState.SUMMARY_COUNTING)
        {
            CountRemainingTime();
        }
        Game.GetGame().GoToMap();
        m_background.SetActive(false);
        m_levelcomplete.SetActive(false);
    }

    /// <summary>
    /// Runs every frame. WAITING counts m_waitingstart down from 1 s. COUNTING moves up to 5 time
    /// units per frame at 5 points each and plays a tick every frame. E.g. time 12 and score 100 go
    /// to 7/125, then 2/150, then 0/160, where the score is saved and the state becomes FINISHED.
    /// </summary>
    void Summarize()
    {
        switch (CurrentSummary)
        {
            case SummaryState.SUMMARY_WAITING:
            {
                m_waitingstart -= Time.deltaTime;
                if (m_waitingstart < 0)
                {
                    m_waitingstart = 1f;
                    CurrentSummary = SummaryState.SUMMARY_COUNTING;
                }
                break;
            }
            case SummaryState.SUMMARY_COUNTING:
            {
                int removetime = Mathf.Min(5, m_timeleft);
                m_timeleft -= removetime;
                int additionalscore = removetime * 5;
                m_basescore += additionalscore;

                m_levelcomplete_score.text = m_basescore.ToString();
                m_levelcomplete_time.text = m_timeleft.ToString();

                Managers.AudioPlayer.PlaySound("point_count");
                if (m_timeleft <= 0)
                {
                    m_timeleft = 0;
                    CurrentSummary = SummaryState.SUMMARY_FINISHED;
                    m_levelcomplete_time.text = m_timeleft.ToString();
                    // The score is saved once, when the count reaches zero.
                    Game.GetGame().GetGameProgress().SetScore((uint) m_basescore);
                }
                break;
            }
            case SummaryState.SUMMARY_FINISHED:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Converts all remaining time at once, e.g. 7 left with score 125 gives 160, then saves the
    /// score and marks the count finished.
    /// </summary>
    void CountRemainingTime()
    {
        m_basescore += m_timeleft * 5;
        m_timeleft = 0;
        m_levelcomplete_score.text = m_basescore.ToString();
        m_levelcomplete_time.text = m_timeleft.ToString();
        CurrentSummary = SummaryState.SUMMARY_FINISHED;
        Game.GetGame().GetGameProgress().SetScore((uint) m_basescore);
    }

    #region Desktop Buttonmethods;


    /// <summary>
    /// Jump activates the highlighted button in most menu states. The highscore state always
    /// presses its back button, game over closes through HideGameOverScreen, and other states
    /// ignore jump.
    /// </summary>
    void JumpButtonPressed()
    {
        switch (CurrentState)
        {
            case MenuState.MAIN:
            case MenuState.OPTIONS:
            case MenuState.PLAY:
            case MenuState.OPTIONS_CONTROL:
            case MenuState.OPTIONS_CREDIT:
            case MenuState.LEVEL_COMPLETE:
            case MenuState.RETRO:
            case MenuState.FREEMIUM:
            case MenuState.SHOP:
            case MenuState.GAME_PAUSE:
            case MenuState.GAME_PAUSE_CONTROLS:
            case MenuState.QUIT:
                PressActiveButton();
                break;
            case MenuState.STEAMHIGHSCORE:
                m_SteamHighscoreBackButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case MenuState.GAME_OVER:
                HideGameOverScreen();
                break;
        }
    }

    /// <summary>
    /// Fire acts as back. In most states it clicks the last button in the list, in RETRO the entry
    /// at index 0, and in pause the first listed pause button; MAIN is not handled. SendMessage
    /// reaches only that object, not its children.
    /// </summary>
    void FireButtonpressed()
    {
        switch (CurrentState)
        {
            case MenuState.OPTIONS:
            case MenuState.PLAY:
            case MenuState.OPTIONS_CONTROL:
            case MenuState.OPTIONS_CREDIT:
            case MenuState.LEVEL_COMPLETE:
            case MenuState.FREEMIUM:
            case MenuState.SHOP:
            case MenuState.GAME_PAUSE_CONTROLS:
            case MenuState.QUIT:
                m_currentbuttons[m_currentbuttons.Length - 1].gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case MenuState.STEAMHIGHSCORE:
                m_SteamHighscoreBackButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case MenuState.RETRO:
                m_currentbuttons[0].gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case MenuState.GAME_PAUSE:
                m_currentbuttons[0].gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    /// <summary>
    /// Right moves the selection spatially, but in RETRO it switches to the level list.
    /// </summary>
    void RightButtonPressed()
    {
        switch (CurrentState)
        {
            case MenuState.MAIN:
            case MenuState.OPTIONS:
            case MenuState.PLAY:
            case MenuState.OPTIONS_CONTROL:
            case MenuState.OPTIONS_CREDIT:
            case MenuState.LEVEL_COMPLETE:
            case MenuState.FREEMIUM:
            case MenuState.SHOP:
            case MenuState.GAME_PAUSE:
            case MenuState.GAME_PAUSE_CONTROLS:
            case MenuState.QUIT:
                SwitchButton(Vector3.right);
                break;
            case MenuState.RETRO:
                ChangeRetroCat(false);
                break;
            default:
                break;
        }
    }

    void LeftButtonPressed()
    {
        switch (CurrentState)
        {
            case MenuState.MAIN:
            case MenuState.OPTIONS:
            case MenuState.PLAY:
            case MenuState.OPTIONS_CONTROL:
            case MenuState.OPTIONS_CREDIT:
            case MenuState.LEVEL_COMPLETE:
            case MenuState.FREEMIUM:
            case MenuState.SHOP:
            case MenuState.GAME_PAUSE:
            case MenuState.GAME_PAUSE_CONTROLS:
            case MenuState.QUIT:
                SwitchButton(Vector3.left);
                break;
            case MenuState.RETRO:
                ChangeRetroCat(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Up moves the selection spatially in every listed state, RETRO included.
    /// </summary>
    void UpButtonPressed()
    {
        switch (CurrentState)
        {
            case MenuState.MAIN:
            case MenuState.OPTIONS:
            case MenuState.PLAY:
            case MenuState.OPTIONS_CONTROL:
            case MenuState.OPTIONS_CREDIT:
            case MenuState.LEVEL_COMPLETE:
            case MenuState.RETRO:
            case MenuState.FREEMIUM:
            case MenuState.SHOP:
            case MenuState.GAME_PAUSE:
            case MenuState.GAME_PAUSE_CONTROLS:
            case MenuState.QUIT:
                SwitchButton(Vector3.up);
                break;
            default:
                break;
        }
    }

    void DownButtonPressed()
    {
        switch (CurrentState)
        {
            case MenuState.MAIN:
            case MenuState.OPTIONS:
            case MenuState.PLAY:
            case MenuState.OPTIONS_CONTROL:
            case MenuState.OPTIONS_CREDIT:
            case MenuState.LEVEL_COMPLETE:
            case MenuState.RETRO:
            case MenuState.FREEMIUM:
            case MenuState.SHOP:
            case MenuState.GAME_PAUSE:
            case MenuState.GAME_PAUSE_CONTROLS:
            case MenuState.QUIT:
                SwitchButton(Vector3.down);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Escape or pause: in MAIN it opens the quit popup, and in most menus it clicks the last
    /// button. In RETRO it clicks index 0, and in pause it clicks the first pause button whatever
    /// the current list. LEVEL_COMPLETE and GAME_OVER are not handled.
    /// </summary>
    void EscapeButtonPressed()
    {
        switch (CurrentState)
        {
            case MenuState.OPTIONS:
            case MenuState.PLAY:
            case MenuState.OPTIONS_CONTROL:
            case MenuState.OPTIONS_CREDIT:
            case MenuState.FREEMIUM:
            case MenuState.SHOP:
            case MenuState.QUIT:
                m_currentbuttons[m_currentbuttons.Length - 1].gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case MenuState.STEAMHIGHSCORE:
                m_SteamHighscoreBackButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case MenuState.MAIN:
                m_quitpopup.SetActive(true);
                ChangeToQuitPopup();
                break;
            case MenuState.RETRO:
                m_currentbuttons[0].gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case MenuState.GAME_PAUSE:
                m_pausebuttons[0].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    #endregion


    // public function to access hud;

    public Hud GetHud()
    {
        // Unlike ShowHud, returns the component without scheduling the HUD to appear.
        return m_hud.GetComponent<Hud>();
    }
}

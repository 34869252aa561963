// The host's part of the game: the scene that Unity would load, built in code. Every object that the
// scripts hold in their fields, wired as their names say; the prefabs, atlases and fonts that
// Resources.Load asks for are blank placeholders. Used by the example and by the tests.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameScene
{
    /// <summary>
    /// Step advances the engine by exactly this much. Wait(0.5) rounds 0.5 × 30 to 15 steps, and
    /// Wait(0.01) rounds 0.3 to 0 steps, so nothing runs.
    /// </summary>
    public const float FrameLength = 1f / 30f;

    /// <summary>
    /// Filled by Screen in creation order. Find searches these first, in this order, and Describe
    /// lists only these, so root objects made with Make alone never appear there.
    /// </summary>
    public readonly List<GameObject> Screens = new List<GameObject>();

    /// <summary>
    /// Set while Create runs, so the example and the tests can reach these components directly.
    /// </summary>
    public MenuManager Menu;
    public Controls Controls;
    public ControlsLayout Layout;
    public GameObject Hud;
    public GameObject Shop;
    public ItunesLabel ItunesLabel;
    public SteamHighscore Highscore;
    public Ble_Plugin Ble;

    /// <summary>
    /// The MenuManager's object. Button sends every button message here, so it must be assigned
    /// before the first Button call that names a function.
    /// </summary>
    private GameObject m_menu;

    /// <summary>A new scene on the save folder that Application.persistentDataPath names, loaded.</summary>
    public static GameScene Build()
    {
        // Create runs between NewScene and LoadScene, so every object exists and every field is
        // wired before LoadScene is called.
        Engine.NewScene();
        GameScene scene = new GameScene();
        scene.Create();
        Engine.LoadScene();
        return scene;
    }

    /// <summary>
    /// A null parent leaves the object at the root. The position is local to the parent, with z
    /// always 0, and the active flag is set last.
    /// </summary>
    private static GameObject Make(string name, GameObject parent, float x, float y, bool active)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Screens are root objects at the origin; registering them here is what makes them searchable
    /// and describable.
    /// </summary>
    private GameObject Screen(string name, bool active)
    {
        GameObject screen = Make(name, null, 0, 0, active);
        Screens.Add(screen);
        return screen;
    }

    /// <summary>
    /// The label's object is always active and sits at its parent's origin. An empty text keeps it
    /// out of Describe until something fills it.
    /// </summary>
    private static UILabel Label(string name, GameObject parent, string text)
    {
        UILabel label = Make(name, parent, 0, 0, true).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The object is registered under its path before the component is added. Create ignores the
    /// returned component; only the registration matters.
    /// </summary>
    private static T Asset<T>(string path) where T : Component, new()
    {
        GameObject asset = new GameObject(path);
        Resources.Register(path, asset);
        return asset.AddComponent<T>();
    }

    /// <summary>A menu button: the screens it switches, then the menu method it calls, by name.</summary>
    private GameObject Button(string name, GameObject parent, float x, float y, string function, GameObject[] enable, GameObject[] disable)
    {
        // A switcher is added only when at least one list is given; a null list becomes an empty
        // array. Its label shows the name after the first dot, so "Main.Play" shows "Play", and a
        // name without a dot shows whole.
        GameObject button = Make(name, parent, x, y, true);
        if (enable != null || disable != null)
        {
            UIButtonEnableDisable switcher = button.AddComponent<UIButtonEnableDisable>();
            switcher.m_EnableTargets = enable ?? new GameObject[0];
            switcher.m_DisableTargets = disable ?? new GameObject[0];
        }
        if (function != null)
        {
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = m_menu;
            message.functionName = function;
        }
        button.AddComponent<WobblingButton>();
        Label(name + ".Label", button, name.Substring(name.IndexOf('.') + 1));
        return button;
    }

    /// <summary>
    /// Both objects must already carry a ControlsButton with m_button and m_buttontext set, since
    /// each copies the other's. Pairing KEY_LEFT with KEY_RIGHT gives the left button the right key
    /// and the right binding label, and the reverse.
    /// </summary>
    private static void Pair(GameObject first, GameObject second)
    {
        ControlsButton a = first.GetComponent<ControlsButton>();
        ControlsButton b = second.GetComponent<ControlsButton>();
        a.m_associated = b.m_associated = true;
        a.m_associatedkey = b.m_button;
        a.m_associatedbuttontext = b.m_buttontext;
        b.m_associatedkey = a.m_button;
        b.m_associatedbuttontext = a.m_buttontext;
    }

    /// <summary>
    /// Builds an array inline; with no arguments it yields an empty array.
    /// </summary>
    private static GameObject[] Objects(params GameObject[] objects)
    {
        return objects;
    }

    private void Create()
    {
        // Controls and ControlsLayout wake first: the profile that Game makes sets both up.
        GameObject touch = Make("TouchLayout", null, 0, 0, true);
        Controls = touch.AddComponent<Controls>();
        GameObject layoutObject = Make("ControlsLayout", null, 0, 0, true);
        Layout = layoutObject.AddComponent<ControlsLayout>();
        Make("Game", null, 0, 0, true).AddComponent<Game>();
        // Assigned here, before any button is made, because Button targets m_menu.
        m_menu = Make("MenuManager", null, 0, 0, true);
        MenuManager menu = Menu = m_menu.AddComponent<MenuManager>();
        Ble = Make("Ble_Plugin", null, 0, 0, true).AddComponent<Ble_Plugin>();

        // Loading and MainMenu are the only screens made active.
        GameObject loading = Screen("Loading", true);
        LoadingScreen loadingScreen = loading.AddComponent<LoadingScreen>();
        loadingScreen.DefaultLogo = Make("DefaultLogo", loading, 0, 0, true);
        loadingScreen.BFGLogo = Make("Logo", loading, 0, 0, true);

        // Screens, then their buttons, which switch them.
        menu.m_background = Make("Background", null, 0, 0, true);
        GameObject main = menu.m_mainmenu = Screen("MainMenu", true);
        GameObject play = menu.m_playscreen = Screen("PlayScreen", false);
        GameObject options = menu.m_optionscreen = Screen("Options", false);
        GameObject credits = menu.m_creditsscreen = Screen("Credits", false);
        // The controls, pause, pause-controls and highscore screens get no menu field; only the
        // enable and disable lists of buttons reach them.
        GameObject controls = Screen("ControlsScreen", false);
        GameObject retro = menu.m_retroscreen = Screen("ClassicLevels", false);
        GameObject levelstart = menu.m_levelstart = Screen("LevelStart", false);
        GameObject complete = menu.m_levelcomplete = Screen("LevelComplete", false);
        GameObject gameover = menu.m_gameover = Screen("GameOver", false);
        GameObject pause = Screen("Pause", false);
        GameObject pausecontrols = Screen("PauseControls", false);
        GameObject quit = menu.m_quitpopup = Screen("QuitPopup", false);
        GameObject highscore = Screen("Highscore", false);
        GameObject shop = Shop = Screen("Shop", false);
        GameObject freemium = menu.m_freemiumpopup = Screen("Freemium", false);
        GameObject map = menu.m_worldmap = Screen("WorldMap", false);
        GameObject hud = menu.m_hud = Hud = Screen("Hud", false);
        menu.Intro = Screen("Intro", false);
        menu.Outro = Screen("Outro", false);

        // Play switches no screen itself, leaving that to GoToPlay. Options, Highscore, Exit and
        // Shop enable their screen but never disable MainMenu.
        menu.m_playbutton = Button("Main.Play", main, 309, 33, "GoToPlay", null, null);
        menu.m_optionbutton = Button("Main.Options", main, 309, -100, "ChangeToOptions", Objects(options), null);
        menu.m_highscorebutton = Button("Main.Highscore", main, 309, -233, "OpenHighscore", Objects(highscore), null);
        menu.m_exitbutton = Button("Main.Exit", main, 309, -366, "ChangeToQuitPopup", Objects(quit), null);
        menu.m_achievementbutton = Button("Main.Achievements", main, 557, -233, "OpenAchievements", null, null);
        menu.m_shopbutton = Button("Main.Shop", main, 321, -501, "ChangeToShop", Objects(shop), null);
        menu.m_gameservicebutton = Button("Main.GameServices", main, 557, -366, "TryGoogleLogin", null, null);
        // Only No hides the popup; Yes switches nothing and just calls QuitGame.
        menu.m_quitpopupbuttons = Objects(Button("Quit.Yes", quit, -100, 0, "QuitGame", null, null),
            Button("Quit.No", quit, 100, 0, "CloseQuitPopup", null, Objects(quit)));

        menu.m_playbuttons = Objects(Button("Play.NormalWorld", play, 0, 100, "ChangeToNormal", null, null),
            Button("Play.ClassicLevels", play, 0, 0, "ChangeToRetro", null, null),
            Button("Play.NewWorld", play, 0, -100, "ChangeToNewworld", null, null),
            Button("Play.Back", play, 0, -200, "ChangeToMain", null, Objects(play)));

        menu.m_optionbuttons = Objects(Button("Options.Controls", options, 0, 200, "ChangeToControls", Objects(controls), null),
            Button("Options.Credits", options, 0, -100, "ChangeToCredits", Objects(credits), null),
            Button("Options.Back", options, 0, -200, "ChangeToMain", null, Objects(options)));
        // The volume buttons sit between Controls (y 200) and Credits (y -100) but are held in
        // fields of their own, not in m_optionbuttons. Each slider is a child 100 units to the
        // right.
        menu.m_Music_VolumeOptionButton = Button("Options.Music", options, 0, 100, "Music_VolumeAdjusting", null, null);
        Make("Options.MusicSlider", menu.m_Music_VolumeOptionButton, 100, 0, true).AddComponent<UISlider>();
        menu.m_SFX_VolumeOptionButton = Button("Options.SFX", options, 0, 0, "SFX_VolumeAdjusting", null, null);
        Make("Options.SFXSlider", menu.m_SFX_VolumeOptionButton, 100, 0, true).AddComponent<UISlider>();
        menu.CreditsText = Label("Credits.Text", credits, "Credits").gameObject;
        menu.m_creditsbuttons = Objects(Button("Credits.Back", credits, 0, -300, "ChangeToOptions", null, Objects(credits)));

        // The controls screen: one button per pad action, then save, reset and back; cancel takes
        // reset's place while a key is searched.
        List<GameObject> controlsbuttons = new List<GameObject>();
        // Covers KEY_BUBBLE through KEY_PAUSE, 9 buttons, and leaves out KEY_ESCAPE. The y
        // position is 300 − 60 × key, from 300 for KEY_BUBBLE to −180 for KEY_PAUSE. These buttons
        // have no message or switcher, and each list index equals the key's enum value.
        for (DPadKey key = DPadKey.KEY_BUBBLE; key < DPadKey.KEY_ESCAPE; key++)
        {
            GameObject button = Button("Controls." + key, controls, -200, 300 - 60 * (int)key, null, null, null);
            ControlsButton controlsButton = button.AddComponent<ControlsButton>();
            controlsButton.m_button = key;
            // The binding label starts empty, so Describe shows only the button's name, such as
            // "KEY_JUMP", until a binding is written.
            controlsButton.m_buttontext = Label("Controls." + key + ".Binding", button, string.Empty);
            controlsbuttons.Add(button);
        }
        // The two halves of each axis are bound together.
        Pair(controlsbuttons[(int)DPadKey.KEY_LEFT], controlsbuttons[(int)DPadKey.KEY_RIGHT]);
        Pair(controlsbuttons[(int)DPadKey.KEY_LOOKDOWN], controlsbuttons[(int)DPadKey.KEY_LOOKUP]);
        // Save, Reset and Cancel are first targeted at the menu by Button, then retargeted to the
        // ControlsLayout object, which receives their messages instead.
        GameObject save = Button("Controls.Save", controls, -200, -300, "Save", null, null);
        save.GetComponent<UIButtonMessage>().target = layoutObject;
        Layout.m_resetbutton = Button("Controls.Reset", controls, 0, -300, "Reset", null, null);
        Layout.m_resetbutton.GetComponent<UIButtonMessage>().target = layoutObject;
        // Cancel shares Reset's position and starts inactive, and it is left out of
        // m_controlsbuttons, unlike Reset.
        Layout.m_cancelbutton = Button("Controls.Cancel", controls, 0, -300, "CancelSearch", null, null);
        Layout.m_cancelbutton.GetComponent<UIButtonMessage>().target = layoutObject;
        Layout.m_cancelbutton.SetActive(false);
        controlsbuttons.Add(save);
        controlsbuttons.Add(Layout.m_resetbutton);
        controlsbuttons.Add(Button("Controls.Back", controls, 200, -300, "ChangeToOptions", null, Objects(controls)));
        // Final order: the 9 key buttons, then Save, Reset and Back, 12 entries in all.
        menu.m_controlsbuttons = controlsbuttons.ToArray();

        // The classic levels: a back button, then a draggable list that FillRetroLevels fills.
        menu.m_retrobuttons = new GameObject[33];
        menu.m_retrobuttons[0] = Button("Classic.Back", retro, -400, 100, "ExitRetro", null, null);
        GameObject panel = Make("Classic.Panel", retro, 0, 0, true);
        menu.m_retrogridpanel = panel.AddComponent<UIDraggablePanel>();
        menu.m_retrolevelgrid = Make("Classic.Grid", panel, 0, 0, true).AddComponent<UIGrid>();
        // The level button template is a plain root object, not made through Make. It is
        // registered under the prefab path, and its UIButtonMessage gets a function name but no
        // target here.
        GameObject retrobutton = new GameObject("Classic.Level");
        Resources.Register("Menu/Prefabs/Retrobutton", retrobutton);
        retrobutton.AddComponent<UIButtonMessage>().functionName = "SwitchToRetro";
        retrobutton.AddComponent<WobblingButton>();
        Label("Classic.Level.Label", retrobutton, string.Empty);

        menu.m_levelstart_levelid = Label("LevelStart.Id", levelstart, string.Empty);
        menu.m_levelstart_lifecount = Label("LevelStart.Lives", levelstart, string.Empty);

        menu.m_levelcomplete_score = Label("LevelComplete.Score", complete, string.Empty);
        menu.m_levelcomplete_time = Label("LevelComplete.Time", complete, string.Empty);
        menu.m_levelcomplete_lives = Label("LevelComplete.Lives", complete, string.Empty);
        menu.m_continuebutton = Button("LevelComplete.Continue", complete, -150, -200, "ContinueToNextLevel", null, null);
        menu.m_continueToMapButton = Button("LevelComplete.ToMap", complete, 150, -200, "EndLevelComplete", null, null);

        Button("GameOver.Continue", gameover, 0, -200, "HideGameOverScreen", null, null);

        // Map hides the pause screen and the menu background; Controls swaps the pause screen for
        // pause-controls.
        menu.m_pausebuttons = Objects(Button("Pause.Resume", pause, 0, 150, "ChangeToPause", null, Objects(pause)),
            Button("Pause.Controls", pause, 0, 50, "OpenControlsFromPause", Objects(pausecontrols), Objects(pause)),
            Button("Pause.Map", pause, 0, -50, "GoFromPauseToWorldmap", null, Objects(pause, menu.m_background)),
            Button("Pause.MainMenu", pause, 0, -150, "GoFromPauseToMainMenu", null, Objects(pause)));
        // The same object as the Controls entry of the pause buttons, not a second button.
        menu.m_pausecontrolsbutton = menu.m_pausebuttons[1];
        menu.m_pausecontrolbuttons = Objects(Button("PauseControls.Back", pausecontrols, 0, -300, "CloseControlsToPause", Objects(pause), Objects(pausecontrols)));

        // The highscore screen; SteamHighscore itself stays awake on an object of its own.
        GameObject steam = Make("SteamHighscore", null, 0, 0, true);
        Highscore = steam.AddComponent<SteamHighscore>();
        menu.m_SteamHighscore = steam;
        Highscore.HighScoreMainmenuButton = menu.m_highscorebutton;
        menu.m_highscorebutton.AddComponent<UIButtonPlayAnimation>();
        // Name and score labels are appended in pairs, so index i of both lists belongs to row i,
        // 10 rows in all.
        for (int i = 0; i < 10; i++)
        {
            Highscore.ScoreName.Add(Label("Highscore.Name" + i, highscore, string.Empty));
            Highscore.ScoreValue.Add(Label("Highscore.Score" + i, highscore, string.Empty));
        }
        Highscore.UserName = Label("Highscore.UserName", highscore, string.Empty);
        Highscore.UserStat = Label("Highscore.UserScore", highscore, string.Empty);
        Highscore.UserRank = Label("Highscore.UserRank", highscore, string.Empty);
        menu.m_SteamHighscoreBackButton = Button("Highscore.Back", highscore, 0, -400, "CloseHighscoreToMain", null, Objects(highscore));

        GameObject levelpack = Button("Shop.LevelPack", shop, -200, 0, "BuyLevelPack", null, null);
        // The only shop button that gets a ShopButton, with level pack id 1.
        levelpack.AddComponent<ShopButton>().m_levelpackid = 1;
        menu.m_shopbuttons = Objects(levelpack, Button("Shop.Restore", shop, 0, 0, "RestorePurchases", null, null),
            Button("Shop.Back", shop, 200, 0, "ChangeToMain", null, Objects(shop)));
        GameObject wait = Make("Shop.Wait", shop, 0, 200, true);
        // The UILabel is disabled, so Describe's Labels skips its text even while the object is
        // active.
        wait.AddComponent<UILabel>().enabled = false;
        ItunesLabel = menu.m_ituneslabel = wait.AddComponent<ItunesLabel>();
        ItunesLabel.m_levelpackbutton = levelpack.AddComponent<Animation>();
        // Indices 1 and 2 of m_shopbuttons are Restore and Back, from the array built just above.
        ItunesLabel.m_restorebutton = menu.m_shopbuttons[1].AddComponent<Animation>();
        ItunesLabel.m_backbutton = menu.m_shopbuttons[2].AddComponent<Animation>();

        menu.m_freemiumbuttons = Objects(Button("Freemium.Buy", freemium, -100, 0, "BuyFull", null, null),
            Button("Freemium.Close", freemium, 100, 0, "CloseFreemiumPopup", null, null));

        map.AddComponent<WorldMap>().m_label = Label("WorldMap.Level", map, string.Empty);

        // The HUD, with its pause button and the in-game touch buttons.
        Hud hudScript = hud.AddComponent<Hud>();
        hudScript.m_time = Label("Hud.Time", hud, string.Empty);
        hudScript.m_bluediamonds = Label("Hud.Diamonds", hud, string.Empty);
        hudScript.m_reddiamonds = Label("Hud.RedDiamonds", hud, string.Empty);
        hudScript.m_lives = Label("Hud.Lives", hud, string.Empty);
        hudScript.m_score = Label("Hud.Score", hud, string.Empty);
        hudScript.m_heart = Label("Hud.Heart", hud, string.Empty);
        hudScript.m_pausebutton = Button("Hud.Pause", hud, 550, 400, "ChangeToPause", Objects(pause), null);
        HudLayer hudLayer = hud.AddComponent<HudLayer>();
        // Each slot is indexed by the enum value of a VirtualButtons member, from FIRE up to and
        // including RIGHT.
        hudLayer.m_buttons = new GameObject[6];
        for (VirtualButtons b = VirtualButtons.FIRE; b <= VirtualButtons.RIGHT; b++)
        {
            hudLayer.m_buttons[(int)b] = Make("Hud.Touch" + b, hud, 0, 0, true);
        }

        // The touch layout: the sprites per button, the classic and touch screens, and the mode buttons.
        Controls.m_firesprite = Objects(Make("Touch.Fire", touch, 0, 0, true));
        Controls.m_sodasprite = Objects(Make("Touch.Soda", touch, 0, 0, true));
        Controls.m_gumsprite = Objects(Make("Touch.Gum", touch, 0, 0, true));
        Controls.m_jumpsprite = Objects(Make("Touch.Jump", touch, 0, 0, true));
        Controls.m_leftsprite = Objects(Make("Touch.Left", touch, 0, 0, true));
        Controls.m_rightsprite = Objects(Make("Touch.Right", touch, 0, 0, true));
        Controls.m_classicscreen = Objects(Make("Touch.Classic", touch, 0, 0, true));
        Controls.m_touchscreen = Objects(Make("Touch.Tap", touch, 0, 0, true));
        Controls.m_helptext = Objects(Label("Touch.Help", touch, "Drag the buttons").gameObject);
        // The gamepad button enables the classic screen and disables the touch screen; the tap
        // button does the reverse. Both use the same arrays that Controls holds.
        Controls.m_gamepadbutton = Button("Touch.Gamepad", touch, -100, -300, "ChangeToClassic", Controls.m_classicscreen, Controls.m_touchscreen);
        Controls.m_tapbutton = Button("Touch.TapMode", touch, 100, -300, "ChangeToTap", Controls.m_touchscreen, Controls.m_classicscreen);

        // What the menu holds beside its screens.
        menu.m_menuone = Make("MenuOne", null, 0, 0, true).AddComponent<UIAtlas>();
        menu.m_menutwo = Make("MenuTwo", null, 0, 0, true).AddComponent<UIAtlas>();
        menu.m_backgroundatlas = Make("BackgroundAtlas", null, 0, 0, true).AddComponent<UIAtlas>();
        menu.m_ingame = Make("IngameAtlas", null, 0, 0, true).AddComponent<UIAtlas>();
        menu.m_whitefont = Make("WhiteFont", null, 0, 0, true).AddComponent<UIFont>();
        menu.m_retrofont = Make("RetroFont", null, 0, 0, true).AddComponent<UIFont>();
        menu.m_outlinefont = Make("OutlineFont", null, 0, 0, true).AddComponent<UIFont>();
        menu.m_whiteingamefont = Make("WhiteIngameFont", null, 0, 0, true).AddComponent<UIFont>();
        // Each base name gets an _UHD and an _HD asset; "White/White" gives
        // "Menu/Fonts/White/White_UHD" and "..._HD". The White_noout fonts below use lowercase
        // suffixes, so they are registered separately: 8 fonts and 8 atlases in all.
        foreach (string font in new string[] { "White/White", "Retro/Retro", "White_60/White_60" })
        {
            Asset<UIFont>("Menu/Fonts/" + font + "_UHD");
            Asset<UIFont>("Menu/Fonts/" + font + "_HD");
        }
        Asset<UIFont>("Menu/Fonts/White_noout/White_noout_uhd");
        Asset<UIFont>("Menu/Fonts/White_noout/White_noout_hd");
        foreach (string atlas in new string[] { "Menu/Background_hd", "Menu/Background_sd", "Menu/Ingame/Ingame_HD", "Menu/Ingame/Ingame_SD", "Menu/One_HD", "Menu/One_SD", "Menu/Two_HD", "Menu/Two_SD" })
        {
            Asset<UIAtlas>(atlas);
        }
        menu.GameCamera = Make("GameCamera", null, 0, 0, true).AddComponent<Camera>();
        menu.MenuCamera = Make("MenuCamera", null, 0, 0, true).AddComponent<Camera>();
        menu.m_heartrate = Make("HeartRate", null, 0, 0, true);
        // The only root object made inactive.
        menu.m_alpha = Make("Alpha", null, 0, 0, false);
        menu.FirePauseButtonSprite = Make("FirePauseButton", null, 0, 0, true).AddComponent<UISlicedSprite>();
        // These start as empty arrays, not null.
        menu.m_gameobjectstodisable = new GameObject[0];
        menu.m_ouyahints = new GameObject[0];
        menu.m_fakeclosebuttons = new GameObject[0];
        menu.m_disableonmac = new GameObject[0];
    }

    /// <summary>One frame of the fixed length.</summary>
    public void Step()
    {
        Engine.Step(FrameLength);
    }

    public void Wait(float seconds)
    {
        // The frame count is rounded to the nearest whole number, not cut down.
        for (int i = 0; i < (int)System.Math.Round(seconds / FrameLength); i++)
        {
            Step();
        }
    }

    /// <summary>A key pressed for one frame, then released.</summary>
    public void Key(KeyCode key)
    {
        // The key is held for exactly one frame, and its release gets a frame of its own, so each
        // key costs two frames.
        Engine.PressKey(key);
        Step();
        Engine.ReleaseKey(key);
        Step();
    }

    /// <summary>A touch or mouse click on the active object of that name.</summary>
    public void Click(string name)
    {
        // If Find yields null, the call throws before any frame is stepped; Program reports this
        // as "! message".
        Find(name).SendMessage("OnClick");
        Step();
    }

    /// <summary>
    /// The first active match wins, in screen creation order. Only when no screen holds one does
    /// the search fall back to Engine.Find, which is how root objects such as "MenuManager" are
    /// found.
    /// </summary>
    public GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject screen in Screens)
        {
            found = found ?? Find(screen.transform, name);
        }
        return found ?? Engine.Find(name);
    }

    /// <summary>
    /// Depth-first, a parent before its children. Objects under an inactive parent are not active
    /// in the hierarchy, so they never match.
    /// </summary>
    private static GameObject Find(Transform parent, string name)
    {
        if (parent.gameObject.name == name && parent.gameObject.activeInHierarchy)
        {
            return parent.gameObject;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject found = Find(parent.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>The active screens, the selected button and the text of each label shown.</summary>
    public string Describe()
    {
        // Output looks like "screens: Loading, MainMenu", then "selected: Main.Play", then one
        // indented line per active screen, such as "  MainMenu: Play | Options | …".
        StringBuilder text = new StringBuilder();
        List<string> screens = new List<string>();
        foreach (GameObject screen in Screens)
        {
            if (screen.activeInHierarchy)
            {
                screens.Add(screen.name);
            }
        }
        text.AppendLine("screens: " + string.Join(", ", screens.ToArray()));
        // No selection line is written during play, on the level start screen, or while no button
        // list is set. m_currentbutton must index into m_currentbuttons.
        if (Menu.CurrentState != MenuState.GAME && Menu.CurrentState != MenuState.LEVEL_START && Menu.m_currentbuttons != null)
        {
            text.AppendLine("selected: " + Menu.m_currentbuttons[Menu.m_currentbutton].name);
        }
        foreach (GameObject screen in Screens)
        {
            List<string> labels = new List<string>();
            Labels(screen.transform, labels);
            // Labels are gathered for every screen, but a line is written only for active screens
            // that show at least one label.
            if (screen.activeInHierarchy && labels.Count > 0)
            {
                text.AppendLine("  " + screen.name + ": " + string.Join(" | ", labels.ToArray()));
            }
        }
        return text.ToString();
    }

    private static void Labels(Transform parent, List<string> labels)
    {
        UILabel label = parent.GetComponent<UILabel>();
        // A label counts only when enabled, active in the hierarchy and non-empty.
        if (label != null && label.enabled && parent.gameObject.activeInHierarchy && label.text != string.Empty)
        {
            labels.Add(label.text);
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Labels(parent.GetChild(i), labels);
        }
    }
}

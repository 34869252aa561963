/*
 * Holds the player's saved preferences and keeps them in Unity PlayerPrefs. These cover sound,
 * language, horizon and classic-control flags, level-pack unlocks, two map positions, touch-button
 * positions and the key or axis binding for each DPadKey. The constructor fills in defaults. Read
 * then loads stored values over those defaults and pushes the bindings into ControlsLayout and
 * Controls. Write stores the values back, including the world position taken from WorldMap. On a
 * Read where the DidRestoreOldProfile flag is not yet set, TryToRestoreOldPrefs imports lives,
 * score and level states from an older profiles.sav text file and then calls Write.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;


public class Profile
{
    public delegate void LevelPackBuyEvent();
    /// <summary>
    /// Static, so listeners need no Profile reference; only UnlockLevelpack raises it, after the
    /// pack is marked unlocked and stored.
    /// </summary>
    public static event LevelPackBuyEvent OnLevelBuy;

    /// <summary>
    /// Read loads the keys LevelPack1 to LevelPackN into dictionary keys 1 to N, so with 1 only
    /// "LevelPack1" is read.
    /// </summary>
    const int NUM_LEVEL_PACKS = 1;


    GameProgress                               m_gameProgress;

    /// <summary>
    /// Settings is a struct held in a field, so m_settings.Init() changes the field in place;
    /// calling Init on a local copy would leave the field unchanged.
    /// </summary>
    struct Settings
    {
        public bool soundEnabled;
        public string languageCode;

        /// <summary>
        /// Sound is turned on, and the language comes from Steam when SteamManager is initialized,
        /// otherwise from the OS. Any language other than the four listed maps to "en": Steam
        /// "french" gives "fr", while an OS language of Portuguese gives "en".
        /// </summary>
        public void Init()
        {
            soundEnabled = true;

            if(SteamManager.Initialized)
            {
                if (Steamworks.SteamApps.GetCurrentGameLanguage() == "german")
                {
                    languageCode = "de";
                }
                else if (Steamworks.SteamApps.GetCurrentGameLanguage() == "spanish")
                {
                    languageCode = "es";
                }
                else if (Steamworks.SteamApps.GetCurrentGameLanguage() == "french")
                {
                    languageCode = "fr";
                }
                else if (Steamworks.SteamApps.GetCurrentGameLanguage() == "italian")
                {
                    languageCode = "it";
                }
                else
                {
                    languageCode = "en";
                }

            }else
            {
                // systemLanguage is an enum, so ToString gives capitalised names such as "German",
                // unlike the lowercase names Steam returns.
                if(Application.systemLanguage.ToString() == "German")
                {
                    this.languageCode = "de";
                }
                else if (Application.systemLanguage.ToString() == "Spanish")
                {
                    this.languageCode = "es";
                }
                else if (Application.systemLanguage.ToString() == "French")
                {
                    this.languageCode = "fr";
                }
                else if (Application.systemLanguage.ToString() == "Italian")
                {
                    this.languageCode = "it";
                }
                else
                {
                    this.languageCode = "en";
                }
            }           
        }
    };

    Settings m_settings;

    /// <summary>
    /// Kept as 0 or 1 and stored under "PurchasedLvlPack1"; GetPlayerPack treats only 1 as
    /// purchased.
    /// </summary>
    int m_purchasedPlayerPack1;
    bool m_isBrirenix;
    bool m_isHorizon;

    bool m_isClassicControl;
    bool m_didrestoreoldprofile;

    Vector2 m_savedMapPosition;
    Vector2 m_savedMapPosition2;

    /// <summary>
    /// Maps a 1-based pack number to its unlocked flag; stays empty until Read or UnlockLevelpack
    /// fills it.
    /// </summary>
    Dictionary<int, bool> m_levelpacks;
    /// <summary>
    /// Button positions as fractions between 0 and 1, handed to Controls; ResetTouchControls and
    /// SetTouchControls replace the whole dictionary.
    /// </summary>
    Dictionary<VirtualButtons, Vector2> m_touchcontrols;

    /// <summary>
    /// These three maps share DPadKey keys: m_controltypes says whether a key uses a KeyCode here
    /// or an axis name in m_controlleraxis. Write looks up m_controltypes for every entry in the
    /// other two maps, so each such key needs a type or a KeyNotFoundException is thrown.
    /// </summary>
    Dictionary<DPadKey, KeyCode> m_controllerbuttons = new Dictionary<DPadKey, KeyCode>();
    Dictionary<DPadKey, string> m_controlleraxis  = new Dictionary<DPadKey, string>();
    Dictionary<DPadKey, ControlType> m_controltypes = new Dictionary<DPadKey, ControlType>();

    bool m_purchasedfullversion;

    /// <summary>
    /// PlayerPrefs is not touched here; control bindings stay empty until Read or
    /// ResetContollerButtons, while the touch defaults are pushed to Controls straight away.
    /// </summary>
    public Profile()
    {
        m_settings = new Settings();
        m_settings.Init();
        m_levelpacks = new Dictionary<int, bool>();

        // Set game as full version
        m_purchasedfullversion = true;
        m_purchasedPlayerPack1 = 0;
        m_gameProgress = new GameProgress();
        m_gameProgress.Init();

        m_isBrirenix = false;

        m_isHorizon = true;
        m_isClassicControl = false;
      
        // Reset restores these same map positions, (1,3) and (2,3).
        m_savedMapPosition = new Vector2(1, 3);
        m_savedMapPosition2 = new Vector2(2, 3);
        ResetTouchControls();
    }

    /// <summary>
    /// Re-detects the language and restores touch defaults, map positions and game progress.
    /// Bindings, level packs, purchases and the horizon flag are left as they are, and nothing
    /// reaches PlayerPrefs until Write.
    /// </summary>
    public void Reset()
    {
        m_settings.Init();
        ResetTouchControls();
        m_savedMapPosition.x = 1;
        m_savedMapPosition.y = 3;
     
        m_savedMapPosition2.x = 2;
        m_savedMapPosition2.y = 3;
        m_gameProgress.ResetProgress();  
    }
   
    // Access
    public GameProgress GetGameProgress()
    {
        return m_gameProgress;
    }

    public void SetGameProgress(GameProgress oProgress)
    {
        m_gameProgress = oProgress;
    }

    // Write to disk
    public void Write()
    {
        PlayerPrefs.SetInt("DidRestoreOldProfile", m_didrestoreoldprofile ? 1 : 0);

        PlayerPrefs.SetInt("Init", 1);
        PlayerPrefs.SetInt("PurchasedLvlPack1", (int)m_purchasedPlayerPack1);
        PlayerPrefs.SetInt("classiccontrols", m_isClassicControl ? 1 : 0);

        // The world position comes from WorldMap, not from m_savedMapPosition, and is truncated:
        // an x of 3.7 is stored as 3.
        PlayerPrefs.SetInt("WorldX", (int)(WorldMap.GetCurrentPosition().x));
        PlayerPrefs.SetInt("WorldY", (int)(WorldMap.GetCurrentPosition().y));

        int horizonValue = 0;
        if (m_isHorizon)
        {
            horizonValue = 1;
        }

        PlayerPrefs.SetInt("HorizonEnabled", horizonValue);

        int soundValue = 0;
        if (m_settings.soundEnabled)
        {
            soundValue = 1;
        }

        PlayerPrefs.SetInt("SoundEnabled", soundValue);
        

        foreach(KeyValuePair<int, bool> levelpack in m_levelpacks)
        {
            PlayerPrefs.SetInt("LevelPack" + levelpack.Key.ToString(), levelpack.Value ? 1 : 0);
        }

        foreach (KeyValuePair<DPadKey, ControlType> key in m_controltypes)
        {
            // The type is stored as its enum int under "ctr_" plus the key name, for example
            // "ctr_KEY_JUMP". The binding itself uses the bare key name, so that PlayerPrefs key
            // holds an int for KEY bindings and a string for AXIS ones.
            PlayerPrefs.SetInt("ctr_" + key.Key.ToString(), (int)key.Value);
        }

        foreach (KeyValuePair<DPadKey, KeyCode> key in m_controllerbuttons)
        {
            // Only entries whose type matches are saved, so a KeyCode left behind for a key
            // switched to AXIS is not written.
            if (m_controltypes[key.Key] == ControlType.KEY)
            {
                PlayerPrefs.SetInt(key.Key.ToString(), (int)key.Value);
            }
        }

        foreach (KeyValuePair<DPadKey, string> key in m_controlleraxis)
        {
            if (m_controltypes[key.Key] == ControlType.AXIS)
            {
                PlayerPrefs.SetString(key.Key.ToString(), key.Value);
            }
        }

        m_gameProgress.Write();
     
    }

    // Read from disk
    public void Read()
    {
        // The restore flag is loaded first so the check near the end uses the stored value.
        // Classic controls default to 1 (on) when the key is absent, unlike the constructor's
        // false.
        m_didrestoreoldprofile = PlayerPrefs.GetInt("DidRestoreOldProfile", 0) == 1;
        m_isClassicControl = (PlayerPrefs.GetInt("classiccontrols", 1) == 1);
        Controls.SetClassic(m_isClassicControl);

        for(int i = 0; i < NUM_LEVEL_PACKS; i++)
        {

                bool levelpackEnable = false;
                // Keys are 1-based: i = 0 reads "LevelPack1" into m_levelpacks[1].
                levelpackEnable = (PlayerPrefs.GetInt("LevelPack" + (i+1).ToString(), 0) == 1);
                m_levelpacks[i + 1] = levelpackEnable;
        }

        // Missing keys read as 0, so a fresh install puts WorldMap at (0,0).
        Vector2 position = new Vector2(PlayerPrefs.GetInt("WorldX"), PlayerPrefs.GetInt("WorldY"));
        WorldMap.SetCurrentPosition(position);

        // An absent key reads as 0, so m_isHorizon ends false on a fresh install even though the
        // constructor set it true.
        int horizonValue = PlayerPrefs.GetInt("HorizonEnabled");
        m_isHorizon = true;

        if(horizonValue == 0)
        {
            m_isHorizon = false;
        }

        // Keys are copied into a list because the loop further down removes entries from
        // m_controllerbuttons, and changing a Dictionary while enumerating it throws
        // InvalidOperationException.
        List<DPadKey> keys = new List<DPadKey>();

        // Defaults are added only when no key bindings exist yet; a later Read on the same
        // instance keeps the in-memory map and lays the stored values over it.
        if (m_controllerbuttons.Count <= 0)
        {
            //default controllers
            m_controllerbuttons.Add(DPadKey.KEY_BUBBLE, KeyCode.X);
            m_controltypes.Add(DPadKey.KEY_BUBBLE, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_FIRE, KeyCode.LeftControl);
            m_controltypes.Add(DPadKey.KEY_FIRE, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_JUMP, KeyCode.Space);
            m_controltypes.Add(DPadKey.KEY_JUMP, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_LEFT, KeyCode.LeftArrow);
            m_controltypes.Add(DPadKey.KEY_LEFT, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_RIGHT, KeyCode.RightArrow);
            m_controltypes.Add(DPadKey.KEY_RIGHT, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_SODA, KeyCode.C);
            m_controltypes.Add(DPadKey.KEY_SODA, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_LOOKDOWN, KeyCode.DownArrow);
            m_controltypes.Add(DPadKey.KEY_LOOKDOWN, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_LOOKUP, KeyCode.UpArrow);
            m_controltypes.Add(DPadKey.KEY_LOOKUP, ControlType.KEY);

            m_controllerbuttons.Add(DPadKey.KEY_PAUSE, KeyCode.Escape);
            m_controltypes.Add(DPadKey.KEY_PAUSE, ControlType.KEY);
        }

        foreach(KeyValuePair<DPadKey, KeyCode> key in m_controllerbuttons)
        {
            
            keys.Add(key.Key);
        }

        foreach(DPadKey key in keys)
        {
            // A missing "ctr_" entry falls back to KEY, so keys never saved keep their default
            // KeyCode.
            m_controltypes[key] = (ControlType)PlayerPrefs.GetInt("ctr_" + key.ToString(), (int)ControlType.KEY);
        }

        foreach (DPadKey key in keys)
        {

            if (m_controltypes[key] == ControlType.KEY)
            {
                // A stored 0 or a missing value leaves the current binding; only a non-zero code
                // replaces it.
                if (PlayerPrefs.GetInt(key.ToString(), 0) != 0)
                {

                    m_controllerbuttons[key] = (KeyCode)PlayerPrefs.GetInt(key.ToString(), 0);
                }
            }
            else if (m_controltypes[key] == ControlType.AXIS)
            {

                    // A non-empty axis name moves the key out of m_controllerbuttons, so it sits
                    // in only one map. An empty name leaves its KeyCode entry in place even though
                    // the type is AXIS.
                    if ((PlayerPrefs.GetString(key.ToString(), string.Empty) != string.Empty))
                    {
                        m_controlleraxis[key] = PlayerPrefs.GetString(key.ToString(), string.Empty);
                        m_controllerbuttons.Remove(key);
                    }
               

            }
        }

        // Hands the resolved bindings to ControlsLayout after all stored values have been applied.
        ControlsLayout.SetKeyLayout(m_controllerbuttons);
        ControlsLayout.SetAxisLayout(m_controlleraxis);

        m_purchasedPlayerPack1 = 0;

        if (PlayerPrefs.GetInt("PurchasedLvlPack1") == 1)
        {
            m_purchasedPlayerPack1 = 1;
        }

        // Sound defaults to off when "SoundEnabled" is absent, whereas Settings.Init turns it on.
        m_settings.soundEnabled = false;

        if (PlayerPrefs.GetInt("SoundEnabled") == 1)
        {
            m_settings.soundEnabled = true;
        }

        // Runs after the profile's own values are loaded, so the Write inside the restore saves
        // them together with the imported progress.
        if (!m_didrestoreoldprofile)
        {
            TryToRestoreOldPrefs();
        }

        m_gameProgress.Read();
    }

    // returns the current profile name
    public string GetName()
    {
        return string.Empty;
    }

    // Sets and gets the sound settings
    public void SetSoundSettings(bool soundEnabled)
    {        
        m_settings.soundEnabled = soundEnabled;
    }

    public void SetHorizonEnabled(bool horizonEnabled)
    {     
        m_isHorizon = horizonEnabled;
    }

    public bool HorizonEnabled()
    {
        return true;
    }

    public bool SoundEnabled()
    {
        return m_settings.soundEnabled;
    }

    public void SetClassicControl(bool isEnable)
    {
        m_isClassicControl = isEnable;
    }

    public bool ClassicControlEnable()
    {
        return m_isClassicControl;
    }

    // Check if a levelpack is unlocked
    public bool IsLevelPackUnlocked(int levelpack)
    {
        // When no packs are loaded yet, this returns false instead of looking up an empty
        // dictionary.
        if (m_levelpacks.Count == 0)
        {
            return false;
        }
        return m_levelpacks[levelpack];
    }

    // Unlock a specific levelpack
    public void UnlockLevelpack(int levelpack)
    {

        // Updates memory and writes the PlayerPrefs key at once, then notifies listeners. The null
        // check skips raising an event with no handlers, which would throw NullReferenceException.
        m_levelpacks[levelpack] = true;
    
        PlayerPrefs.SetInt("LevelPack" + levelpack.ToString(), 1);
        
        if(OnLevelBuy != null)
        {
            OnLevelBuy();
        }
    }



    // Check if the player purchased the full version  
    public bool FullVersion()
    {
        return m_purchasedfullversion;
    }

    // Buy full version
    public void BuyFullVersion()
    {

        // The in-memory flag already starts true from the constructor, and Read does not load
        // "PurchasedFullVersion" back.
        m_purchasedfullversion = true;
        PlayerPrefs.SetInt("PurchasedFullVersion", 1);
    }

    public void SetLanguage(string language)
    {
        m_settings.languageCode = language;
    }

    public string GetLanguage()
    {
        return m_settings.languageCode;
    }

    /// <summary>
    /// True if pack 1 was bought or the Brirenix flag is set.
    /// </summary>
    public bool GetPlayerPack()
    {
        if (m_purchasedPlayerPack1 == 1 || m_isBrirenix)
            return true;

        return false;

    }
    public bool GetBrirenix()
    {
        return m_isBrirenix;
    }


    public void SetPlayerPack(bool playerpack)
    {
        m_purchasedPlayerPack1 = 1;

    }

    /// <summary>
    /// Delegates to the achievements manager owned by the current GameProgress.
    /// </summary>
    public uint GetUnlockedAchievementsNumber()
    {
        return m_gameProgress.GetAchievementsManager().GetUnlockedAchievementCount();
    }
    public Vector2 GetSavedMapPosition()
    {
        return m_savedMapPosition;
    }

    public Vector2 GetSavedMapPosition2()
    {
        return m_savedMapPosition2;
    }
    /// <summary>
    /// Changes memory only; neither saved map position is among the keys Write stores.
    /// </summary>
    public void SaveMapPosition(int x, int y)
    {

        m_savedMapPosition.x = x;
        m_savedMapPosition.y = y;
    }

    public void SaveMapPosition2(int x, int y)
    {

        m_savedMapPosition2.x = x;
        m_savedMapPosition2.y = y;
    }

    public bool GetLevelPackStatus(int packIndex)
    {
        return true;
    }

    /// <summary>
    /// Builds a new dictionary instead of clearing the old one, so a dictionary passed in through
    /// SetTouchControls is not altered.
    /// </summary>
    public void ResetTouchControls()
    {
        m_touchcontrols = new Dictionary<VirtualButtons, Vector2>();

        //default controls
        m_touchcontrols[VirtualButtons.FIRE] = new Vector2(0.8442f, 0.277f);
        m_touchcontrols[VirtualButtons.SODA] = new Vector2(0.75f, 0.811f);
        m_touchcontrols[VirtualButtons.GUM] = new Vector2(0.819f, 0.811f);
        m_touchcontrols[VirtualButtons.JUMP] = new Vector2(0.8083f, 0.052f);
        m_touchcontrols[VirtualButtons.LEFT] = new Vector2(0.0917f, 0.056f);
        m_touchcontrols[VirtualButtons.RIGHT] = new Vector2(0.25834f, 0.056f);

        Controls.SetControls(m_touchcontrols);
    }

    /// <summary>
    /// Fixed per-button defaults. SODA and GUM here, (0.6842,0.691) and (0.8842,0.691), differ from
    /// the positions ResetTouchControls installs. Any other identifier gives (0,0).
    /// </summary>
    public Vector2 GetDefaultPosition(VirtualButtons identifier)
    {
        switch (identifier)
        {
            case VirtualButtons.FIRE:
                return new Vector2(0.8442f, 0.277f);
            case VirtualButtons.SODA:
                return new Vector2(0.6842f, 0.691f);
            case VirtualButtons.GUM:
                return new Vector2(0.8842f, 0.691f);
            case VirtualButtons.JUMP:
                return new Vector2(0.8083f, 0.052f);
            case VirtualButtons.LEFT:
                return new Vector2(0.0917f, 0.056f);
            case VirtualButtons.RIGHT:
                return new Vector2(0.25834f, 0.056f);
            default:
                return Vector2.zero;
        }

    }

    public Vector2 GetPosition(VirtualButtons identifier)
    {
        // Raises the stored y by 0.05, so the default JUMP (0.8083,0.052) becomes (0.8083,0.102).
        // A button missing from the map throws KeyNotFoundException.
        return new Vector2(m_touchcontrols[identifier].x, m_touchcontrols[identifier].y + 0.05f);
    }

    /// <summary>
    /// Re-applies the stored layout to Controls without changing or writing it.
    /// </summary>
    public void DiscardTouchControls()
    {
        Controls.SetControls(m_touchcontrols);
    }

    public void SetTouchControls(Dictionary<VirtualButtons, Vector2> dic)
    {
        // The caller's dictionary is kept by reference, then the profile is written and the layout
        // applied.
        m_touchcontrols = dic;
        Write();
        Controls.SetControls(dic);

    }

    public void SetControlType(DPadKey k, ControlType t)
    {

        // Memory only; it is saved on the next Write.
        m_controltypes[k] = t;
    }

    public void SetControllerButtons(Dictionary<DPadKey, KeyCode> dic)
    {
        // Replaces the whole map and writes at once; every key in dic needs an entry in
        // m_controltypes or Write throws.
        m_controllerbuttons = dic;
        Write();
    }

    public void SetControllerAxis(Dictionary<DPadKey, string> dic)
    {
        m_controlleraxis = dic;
        Write();
    }

    public Dictionary<DPadKey, string> GetControllerAxis()
    {
        return m_controlleraxis;
    }
    public Dictionary<DPadKey, KeyCode> GetControllerButtons()
    {
        return m_controllerbuttons;
    }

    public void ResetContollerButtons()
    {

        // Clears all three maps in place and adds the same defaults Read uses. Any reference from
        // GetControllerButtons or GetControllerAxis sees the change. Nothing is saved until Write.
        m_controllerbuttons.Clear();
        m_controlleraxis.Clear();
        m_controltypes.Clear();

        //default controllers
        m_controllerbuttons.Add(DPadKey.KEY_BUBBLE, KeyCode.X);
        m_controltypes.Add(DPadKey.KEY_BUBBLE, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_FIRE, KeyCode.LeftControl);
        m_controltypes.Add(DPadKey.KEY_FIRE, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_JUMP, KeyCode.Space);
        m_controltypes.Add(DPadKey.KEY_JUMP, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_LEFT, KeyCode.LeftArrow);
        m_controltypes.Add(DPadKey.KEY_LEFT, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_RIGHT, KeyCode.RightArrow);
        m_controltypes.Add(DPadKey.KEY_RIGHT, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_SODA, KeyCode.C);
        m_controltypes.Add(DPadKey.KEY_SODA, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_LOOKDOWN, KeyCode.DownArrow);
        m_controltypes.Add(DPadKey.KEY_LOOKDOWN, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_LOOKUP, KeyCode.UpArrow);
        m_controltypes.Add(DPadKey.KEY_LOOKUP, ControlType.KEY);

        m_controllerbuttons.Add(DPadKey.KEY_PAUSE, KeyCode.Escape);
        m_controltypes.Add(DPadKey.KEY_PAUSE, ControlType.KEY);

        foreach (KeyValuePair<DPadKey, KeyCode> control in m_controllerbuttons)
        {
            UnityEngine.Debug.Log(control.Value.ToString());
        }

        ControlsLayout.SetKeyLayout(m_controllerbuttons);
        ControlsLayout.SetAxisLayout(m_controlleraxis);
    }

    void TryToRestoreOldPrefs()
    {
        // The flag is set before the file is touched, so a missing or malformed file does not
        // trigger another attempt on later Reads of this instance. It reaches disk only through a
        // Write.
        m_didrestoreoldprofile = true;

        string filename = Application.persistentDataPath + "/profiles.sav";

        try
        {

            // The second argument turns on byte-order-mark encoding detection; a missing file
            // throws, and the catch below handles it.
            StreamReader r = new StreamReader(filename, true);
            string restoredpath = r.ReadToEnd();
            r.Close();
            // Takes the text between the GAME_PROGRESS and ACHIEVEMENTS markers and splits it on
            // single spaces. Tokens 3 to 6 are read as lives, the punk flag (1 means set), blue
            // diamonds and score.
            string gameprogres = restoredpath.Between("GAME_PROGRESS", "ACHIEVEMENTS");

            string[] vargameprog = gameprogres.Split(' ');

            // Progress is reset first, so any value the file lacks returns to its default.
            Game.GetGame().GetGameProgress().ResetProgress();
            Game.GetGame().GetGameProgress().SetLives(System.Convert.ToInt32(vargameprog[3]));
            Game.GetGame().GetGameProgress().SetPunk(System.Convert.ToInt32(vargameprog[4]) == 1);
            Game.GetGame().GetGameProgress().SetBlueDiamondsCount(System.Convert.ToUInt32(vargameprog[5]));
            Game.GetGame().GetGameProgress().SetScore(System.Convert.ToUInt32(vargameprog[6]));

            string levelprog = restoredpath.Between("LEVEL_PROGRESS", "RETRO_LEVELS");

            string[] levelsprog = levelprog.Split(' ');

            string actualLevel = string.Empty;

            // From index 1, odd tokens are level names and even tokens are the status of the name
            // before them. Tokens [t0, "A", "2", "B", "1"] give A status 2 and B status 1.
            for (int i = 1; i < levelsprog.Length; i++)
            {
                if (i % 2 == 0)
                {
                    GameProgress.LevelStatus status = (GameProgress.LevelStatus)System.Convert.ToInt32(levelsprog[i]);
                    Game.GetGame().GetGameProgress().SetConvertedLevelStatus(actualLevel, status);

                }
                else
                {
                    actualLevel = levelsprog[i];
                }
            }

            // Saves the profile, now including the restore flag, straight after the import.
            Write();
        
        }
        catch(Exception e)
        {

            // Failures such as a missing file, too few tokens or a non-numeric token are logged
            // and the import stops; values already set stay in place.
            Debug.Log(e.Message);
        }
    }
};

/*
 * Plays the menus with keys and checks which screens show, what is selected and the menu state. It
 * covers the main menu, options, the world map and level start, pause, level complete, game over,
 * the classic list, highscores, the shop, and the intro and outro. Shown, Selected and Text read
 * the scene by dotted names, and Wait advances game time. Each timed step is therefore checked on
 * both sides of its end.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void MainMenuTakesKeysAfterTheLoadingScreen()
    {
        // Build gives a freshly started scene with the loading screen still up; it shows at 1.5 s
        // and is gone by 2 s.
        GameScene scene = GameScene.Build();
        scene.Wait(1.5f);
        Assert.True(Shown(scene, "Loading"));
        // A key during loading is ignored: the selection stays on the first entry, Main.Play.
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Main.Play", Selected(scene));
        scene.Wait(0.5f);
        Assert.False(Shown(scene, "Loading"));

        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Main.Options", Selected(scene));
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Main.Exit", Selected(scene));
        // The list does not wrap: Down on Exit stays there, and three Ups from Exit return to
        // Play.
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Main.Exit", Selected(scene));
        scene.Key(KeyCode.UpArrow);
        scene.Key(KeyCode.UpArrow);
        scene.Key(KeyCode.UpArrow);
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "PlayScreen"));
        Assert.Equal(MenuState.PLAY, scene.Menu.CurrentState);
        scene.Key(KeyCode.Escape);
        Assert.Equal(MenuState.MAIN, scene.Menu.CurrentState);
        Assert.False(Shown(scene, "PlayScreen"));

        // Escape on the main menu opens the quit popup on Yes. Right then Space picks the other
        // answer, closes the popup and puts the selection back on Play. Escape then Space on Yes
        // sets quitRequested.
        scene.Key(KeyCode.Escape);
        Assert.True(Shown(scene, "QuitPopup"));
        Assert.Equal("Quit.Yes", Selected(scene));
        scene.Key(KeyCode.RightArrow);
        scene.Key(KeyCode.Space);
        Assert.False(Shown(scene, "QuitPopup"));
        Assert.Equal("Main.Play", Selected(scene));
        scene.Key(KeyCode.Escape);
        scene.Key(KeyCode.Space);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void VolumesChangeWithLeftAndRightWithinZeroToOneAndCreditsOpen()
    {
        GameScene scene = Scene();
        // Options is the second main entry; its list runs Controls, Music, SFX, Credits.
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "Options"));
        Assert.Equal("Options.Controls", Selected(scene));
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Options.Music", Selected(scene));
        UISlider music = scene.Menu.m_Music_VolumeOptionButton.GetComponentInChildren<UISlider>();
        UISlider sfx = scene.Menu.m_SFX_VolumeOptionButton.GetComponentInChildren<UISlider>();
        Assert.Equal(1f, music.sliderValue);
        // Each Left or Right moves the slider by 0.1 within 0 to 1. Right at 1 stays at 1, twelve
        // Lefts stop at 0, and one Right gives 0.1.
        scene.Key(KeyCode.RightArrow);
        Assert.Equal(1f, music.sliderValue);
        for (int i = 0; i < 12; i++)
        {
            scene.Key(KeyCode.LeftArrow);
        }
        Assert.Equal(0f, music.sliderValue);
        scene.Key(KeyCode.RightArrow);
        Assert.Equal(0.1f, music.sliderValue, 4);
        Assert.Equal("Options.Music", Selected(scene));

        // Left on SFX lowers only that slider, from 1 to 0.9, and writes the value to PlayerPrefs
        // under SFXVolume at once.
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.LeftArrow);
        Assert.Equal(0.9f, sfx.sliderValue, 4);
        Assert.Equal(0.1f, music.sliderValue, 4);
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("SFXVolume", 1f), 4);

        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Options.Credits", Selected(scene));
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "Credits"));
        Assert.Equal(MenuState.OPTIONS_CREDIT, scene.Menu.CurrentState);
        // Left Control, the fire key, backs out of credits to options; Escape then goes on to the
        // main menu.
        scene.Key(KeyCode.LeftControl);
        Assert.False(Shown(scene, "Credits"));
        Assert.Equal(MenuState.OPTIONS, scene.Menu.CurrentState);
        scene.Key(KeyCode.Escape);
        Assert.Equal(MenuState.MAIN, scene.Menu.CurrentState);
        Assert.False(Shown(scene, "Options"));
    }

    [Fact]
    public void MapSelectsUnlockedLevelsAndALevelShowsItsHud()
    {
        GameScene scene = Scene();
        ToMap(scene);
        Assert.True(Shown(scene, "WorldMap"));
        Assert.False(Shown(scene, "MainMenu"));
        // The map opens on 1-1. Right does nothing while 1-2 is locked and moves once
        // SetLevelStatus unlocks it.
        Assert.Equal("1-1", Text(scene, "WorldMap.Level"));
        scene.Key(KeyCode.RightArrow);
        Assert.Equal("1-1", Text(scene, "WorldMap.Level"));
        Game.GetGameProgress().SetLevelStatus("1-2", GameProgress.LevelStatus.LEVEL_UNLOCKED);
        scene.Key(KeyCode.RightArrow);
        Assert.Equal("1-2", Text(scene, "WorldMap.Level"));
        scene.Key(KeyCode.LeftArrow);

        // Space shows the start card with the level id and lives; the HUD comes up only by 2.25 s.
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "LevelStart"));
        Assert.False(Shown(scene, "WorldMap"));
        Assert.Equal("Level 1-1", Text(scene, "LevelStart.Id"));
        Assert.Equal("x 5", Text(scene, "LevelStart.Lives"));
        Assert.False(Shown(scene, "Hud"));
        scene.Wait(2.25f);
        Assert.True(Shown(scene, "Hud"));
        Assert.Equal("level_1_1", Game.GetCurrentLevel().m_name);
        // The clock starts at 300 and reads 298 after 2.1 s more.
        Assert.Equal("300", Text(scene, "Hud.Time"));
        Assert.Equal("0", Text(scene, "Hud.Diamonds"));
        Assert.Equal("x 5", Text(scene, "Hud.Lives"));
        Assert.Equal("0", Text(scene, "Hud.Score"));
        Assert.Equal("0/3", Text(scene, "Hud.RedDiamonds"));
        scene.Wait(2.1f);
        Assert.Equal("298", Text(scene, "Hud.Time"));
        Assert.False(Shown(scene, "LevelStart"));

        // Fire on the map leaves to the play screen.
        scene.Key(KeyCode.Escape);
        // Pause, then two Downs from Resume past Controls reach Map. Space returns to the world
        // map, where the fire key then leaves.
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.LeftControl);
        Assert.False(Shown(scene, "WorldMap"));
        Assert.True(Shown(scene, "PlayScreen"));
        Assert.Equal(MenuState.PLAY, scene.Menu.CurrentState);
    }

    [Fact]
    public void PauseResumesOpensControlsAndLeavesToTheMapOrTheMainMenu()
    {
        GameScene scene = Scene();
        ToMap(scene);
        PlaySelected(scene);
        scene.Key(KeyCode.Escape);
        Assert.True(Shown(scene, "Pause"));
        Assert.Equal(MenuState.GAME_PAUSE, scene.Menu.CurrentState);
        string time = Text(scene, "Hud.Time");
        // Paused time does not run: after 1.5 s the HUD clock is unchanged.
        scene.Wait(1.5f);
        Assert.Equal(time, Text(scene, "Hud.Time"));
        scene.Key(KeyCode.Escape);
        Assert.False(Shown(scene, "Pause"));
        Assert.Equal(MenuState.GAME, scene.Menu.CurrentState);
        // Resuming hands input back to the level, which is the controller's listener again.
        Assert.Same(Game.GetCurrentLevel(), Game.MyController.GetListener());

        scene.Key(KeyCode.Escape);
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Pause.Controls", Selected(scene));
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "PauseControls"));
        Assert.False(Shown(scene, "Hud"));
        Assert.Equal(MenuState.GAME_PAUSE_CONTROLS, scene.Menu.CurrentState);
        // Space on the controls screen returns to the pause menu with the HUD back. The selection
        // restarts at the first entry, so two Downs reach Map.
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "Pause"));
        Assert.True(Shown(scene, "Hud"));
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Pause.Map", Selected(scene));
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "WorldMap"));
        Assert.False(Shown(scene, "Pause"));
        Assert.False(Shown(scene, "Hud"));
        // Leaving to the map ends the level.
        Assert.Null(Game.GetCurrentLevel());

        PlaySelected(scene);
        scene.Key(KeyCode.Escape);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.DownArrow);
        // The fourth pause entry, Main Menu, goes through the loading screen. After 2 s the main
        // menu is back and no level remains.
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "Loading"));
        scene.Wait(2f);
        Assert.Equal(MenuState.MAIN, scene.Menu.CurrentState);
        Assert.True(Shown(scene, "MainMenu"));
        Assert.False(Shown(scene, "PlayScreen"));
        Assert.False(Shown(scene, "Pause"));
        Assert.Null(Game.GetCurrentLevel());

        // A classic level's pause has no map button, also after coming back from the controls.
        ToClassicList(scene);
        PlaySelected(scene);
        scene.Key(KeyCode.Escape);
        // Down to Controls, then Space in and Space out; two Downs from the first entry then land
        // on MainMenu.
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Pause.MainMenu", Selected(scene));
    }

    [Fact]
    public void LevelCompleteCountsTheTimeIntoTheScoreAndContinuesOrGoesToTheMap()
    {
        GameScene scene = Scene();
        ToMap(scene);
        PlaySelected(scene);
        // Completes with 1000 points and the clock as read before the finish; the count then moves
        // the remaining time into the score.
        Complete(scene, Game.GameTaskParam.LEVEL_FINISHED, 1000);
        Assert.Equal("299", Text(scene, "LevelComplete.Time"));
        Assert.Equal(GameProgress.LevelStatus.LEVEL_UNLOCKED, Game.GetGameProgress().CheckLevelStatus("1-2"));
        Assert.Equal(GameProgress.LevelStatus.LEVEL_COMPLETED, Game.GetGameProgress().CheckLevelStatus("1-1"));
        // 1-1 only offers the map. Keys wait until the count is done.
        Assert.False(scene.Menu.m_continuebutton.activeSelf);
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "LevelComplete"));
        scene.Wait(3f);
        Assert.Equal("0", Text(scene, "LevelComplete.Time"));
        // 2495 = 1000 + 299 × 5, so each remaining second is worth 5 points. The total reaches
        // both the progress score and the highscore entry, at rank 1.
        Assert.Equal("2495", Text(scene, "LevelComplete.Score"));
        Assert.Equal(2495u, Game.GetGameProgress().GetScore());
        Assert.Equal(2495, scene.Highscore.UserScoreList.m_nScore);
        Assert.Equal(1, scene.Highscore.UserScoreList.m_nGlobalRank);
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "WorldMap"));
        Assert.False(Shown(scene, "LevelComplete"));

        scene.Key(KeyCode.RightArrow);
        PlaySelected(scene);
        // Finished perfect, 1-2 offers Continue, which starts 1-3 directly and marks 1-2 perfect.
        Complete(scene, Game.GameTaskParam.LEVEL_FINISHED_PERFECT, 0);
        scene.Wait(3f);
        Assert.Equal("LevelComplete.Continue", Selected(scene));
        scene.Key(KeyCode.Space);
        Assert.Equal("Level 1-3", Text(scene, "LevelStart.Id"));
        Assert.Equal("level_1_3", Game.GetCurrentLevel().m_name);
        Assert.Equal(GameProgress.LevelStatus.LEVEL_PERFECT, Game.GetGameProgress().CheckLevelStatus("1-2"));

        // The second world goes on from 2-1 to 2-2.
        Game.StartLevel("level_2_1", "2-1");
        // 3.5 s lets the start card finish and 5 s covers the count. Space then takes the default
        // entry, which leads on to level_2_2.
        scene.Wait(3.5f);
        Complete(scene, Game.GameTaskParam.LEVEL_FINISHED, 0);
        scene.Wait(5f);
        scene.Key(KeyCode.Space);
        Assert.Equal("level_2_2", Game.GetCurrentLevel().m_name);
    }

    /// <summary>
    /// Imitates a level's end. It marks the level finished with the given result, shows the
    /// complete screen with the level's clock and the lives, and steps one frame so the screen
    /// takes over.
    /// </summary>
    private static void Complete(GameScene scene, Game.GameTaskParam result, int score)
    {
        GameProgress progress = Game.GetGameProgress();
        int time = Game.GetCurrentLevel().m_time;
        progress.SetLevelFinished(result, true);
        scene.Menu.SetLevelCompleteScreen(score, time, progress.GetLives());
        scene.Step();
    }

    [Fact]
    public void GameOverGoesToTheMapOrFromAClassicLevelToTheClassicList()
    {
        GameScene scene = Scene();
        ToMap(scene);
        PlaySelected(scene);
        // From a map level, confirming game over returns to the world map.
        scene.Menu.ShowGameOverScreen();
        scene.Key(KeyCode.Space);
        Assert.False(Shown(scene, "GameOver"));
        Assert.True(Shown(scene, "WorldMap"));

        // Fire leaves to the play screen, and Down then Space opens the classic list after its 0.6
        // s transition. Space starts the first classic level, and 3.5 s passes its start card.
        scene.Key(KeyCode.LeftControl);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        scene.Wait(0.6f);
        scene.Key(KeyCode.Space);
        scene.Wait(3.5f);
        Assert.True(Game.GetCurrentLevel().IsClassicModeLevel());
        // From a classic level, game over returns to the classic list in RETRO state instead of
        // the map.
        scene.Menu.ShowGameOverScreen();
        scene.Key(KeyCode.Space);
        scene.Wait(0.6f);
        Assert.False(Shown(scene, "GameOver"));
        Assert.True(Shown(scene, "ClassicLevels"));
        Assert.Equal(MenuState.RETRO, scene.Menu.CurrentState);
    }

    [Fact]
    public void ClassicListScrollsAndStartsTheLevelPicked()
    {
        GameScene scene = Scene();
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Play.ClassicLevels", Selected(scene));
        scene.Key(KeyCode.Space);
        scene.Wait(0.6f);
        Assert.True(Shown(scene, "ClassicLevels"));
        Assert.False(Shown(scene, "PlayScreen"));
        // The list labels put two spaces before the number, while the start card below uses one.
        Assert.Equal(32, scene.Menu.m_retrolevelgrid.transform.childCount);
        Assert.Equal("Level  01", scene.Menu.m_retrobuttons[1].GetComponentInChildren<UILabel>().text);
        for (int i = 0; i < 6; i++)
        {
            scene.Key(KeyCode.DownArrow);
        }
        GameObject picked = scene.Menu.m_currentbuttons[scene.Menu.m_currentbutton];
        Assert.Equal("Level  07", picked.GetComponentInChildren<UILabel>().text);
        Assert.Equal(160f / 255f, picked.GetComponentInChildren<UILabel>().color.g);
        // Six Downs from Level 01 select Level 07, whose label is tinted green 160/255. The panel
        // scrolls to 7 × 93.5 − 17.5 = 637, that is 93.5 per row less 17.5.
        Assert.Equal(7 * 93.5f - 17.5f, scene.Menu.m_retrogridpanel.transform.localPosition.y);

        scene.Key(KeyCode.Space);
        Assert.Equal("Level 07", Text(scene, "LevelStart.Id"));
        // Classic levels are named classicmode plus the two-digit number and also get 300 seconds.
        Assert.Equal("classicmode07", Game.GetCurrentLevel().m_name);
        Assert.True(Game.GetCurrentLevel().IsClassicModeLevel());
        Assert.Equal(300, Game.GetCurrentLevel().m_time);
    }

    [Fact]
    public void HighscoreShowsTheUsersUploadedScoreAndRank()
    {
        GameScene scene = Scene();
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "Highscore"));
        Assert.Equal(MenuState.STEAMHIGHSCORE, scene.Menu.CurrentState);
        // The user name comes from the environment; score, rank and the top entry read "..." until
        // a score exists.
        Assert.Equal(System.Environment.UserName, Text(scene, "Highscore.UserName"));
        Assert.Equal("...", Text(scene, "Highscore.UserScore"));
        Assert.Equal("...", Text(scene, "Highscore.UserRank"));
        Assert.Equal("...", Text(scene, "Highscore.Score0"));

        // Setting the progress score updates the shown score, rank 1 and the top entry without a
        // key press.
        Game.GetGameProgress().SetScore(1234);
        Assert.Equal("1234", Text(scene, "Highscore.UserScore"));
        Assert.Equal("1", Text(scene, "Highscore.UserRank"));
        Assert.Equal("1234", Text(scene, "Highscore.Score0"));
        scene.Key(KeyCode.Escape);
        Assert.False(Shown(scene, "Highscore"));
        Assert.Equal(MenuState.MAIN, scene.Menu.CurrentState);
    }

    [Fact]
    public void ShopUnlocksALevelPackOnlyWhenPaid()
    {
        GameScene scene = Scene();
        scene.Shop.SetActive(true);
        scene.Menu.ChangeToShop();
        // Without payment, Space on the first entry leaves pack 1 locked, and so does Restore.
        scene.Key(KeyCode.Space);
        Assert.False(Game.GetCurrentProfile().IsLevelPackUnlocked(1));
        scene.Key(KeyCode.RightArrow);
        Assert.Equal("Shop.Restore", Selected(scene));
        scene.Key(KeyCode.Space);
        Assert.False(Game.GetCurrentProfile().IsLevelPackUnlocked(1));

        // Once purchases are set to succeed, buying unlocks pack 1 in the profile and sets
        // LevelPack1 to 1 in PlayerPrefs.
        ShopManager.AnswerPaidForTest(true);
        scene.Key(KeyCode.LeftArrow);
        scene.Key(KeyCode.Space);
        Assert.True(Game.GetCurrentProfile().IsLevelPackUnlocked(1));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelPack1"));
    }

    [Fact]
    public void IntroPlaysOnTheFirstStartAndCreditsFollowTheOutro()
    {
        GameScene scene = Scene();
        // On a first start, Play twice opens the intro rather than a level. BlendingFinished then
        // starts giana_start and clears the first-start flag.
        Assert.True(Game.m_firstGameStart);
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.Space);
        Assert.True(Shown(scene, "Intro"));
        Assert.Null(Game.GetCurrentLevel());
        scene.Find("MenuManager").SendMessage("BlendingFinished");
        Assert.Equal("giana_start", Game.GetCurrentLevel().m_name);
        Assert.Equal("Level Start", Text(scene, "LevelStart.Id"));
        Assert.False(Game.m_firstGameStart);
        Assert.False(Shown(scene, "Intro"));

        scene.Wait(3.5f);
        // The outro ends the level. OutroFinished opens credits, which close by themselves between
        // 29 and 30.1 s and return to the main menu.
        scene.Menu.StartOutro();
        Assert.True(Shown(scene, "Outro"));
        Assert.Null(Game.GetCurrentLevel());
        scene.Find("MenuManager").SendMessage("OutroFinished");
        Assert.False(Shown(scene, "Outro"));
        Assert.True(Shown(scene, "Credits"));
        scene.Wait(29f);
        Assert.True(Shown(scene, "Credits"));
        scene.Wait(1.1f);
        Assert.False(Shown(scene, "Credits"));
        Assert.True(Shown(scene, "MainMenu"));
        Assert.Equal(MenuState.MAIN, scene.Menu.CurrentState);
        // 2 s later keys work again: Down moves from Play to Options.
        scene.Wait(2f);
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Main.Options", Selected(scene));
    }
}

/*
 * Checks what survives a restart and how the progress rules apply. Values set and saved in one
 * scene are read back by a new Scene after Engine.Quit. An old single-line save is migrated into
 * the new store once, and a save that fails to parse leaves the defaults. The unlock, blue
 * diamond, life and cheat rules of GameProgress are traced with concrete numbers.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests : SceneTest
{
    [Fact]
    public void SavedProgressBindingsAndMapPositionAreReadBackByANewScene()
    {
        GameScene scene = Scene();
        Assert.True(Game.m_firstGameStart);
        GameProgress progress = Game.GetGameProgress();
        ToMap(scene);
        progress.SetLevelStatus("1-1", GameProgress.LevelStatus.LEVEL_PERFECT);
        progress.SetLevelStatus("1-2", GameProgress.LevelStatus.LEVEL_UNLOCKED);
        progress.SetLives(3);
        progress.SetBlueDiamondsCount(42);
        progress.SetScore(999);
        ControlsLayout.SetKey(DPadKey.KEY_JUMP, KeyCode.Z);
        ControlsLayout.SetAxis(DPadKey.KEY_RIGHT, "Horizontal");
        // Only the layout is saved by hand here; progress and map position must still be back
        // after the quit.
        scene.Layout.Save();
        WorldMap.SetCurrentPosition(new Vector2(1, 0));
        Engine.Quit();

        // Zeroing the in-memory position first proves that the x of 1 read below comes from the
        // save.
        WorldMap.SetCurrentPosition(Vector2.zero);
        scene = Scene();
        progress = Game.GetGameProgress();
        Assert.False(Game.m_firstGameStart);
        Assert.Equal(GameProgress.LevelStatus.LEVEL_PERFECT, progress.CheckLevelStatus("1-1"));
        Assert.Equal(GameProgress.LevelStatus.LEVEL_UNLOCKED, progress.CheckLevelStatus("1-2"));
        Assert.Equal(3, progress.GetLives());
        Assert.Equal(42u, progress.GetBlueDiamondsCount());
        Assert.Equal(999u, progress.GetScore());
        Assert.Equal(KeyCode.Z, ControlsLayout.GetKey(DPadKey.KEY_JUMP));
        Assert.Equal("Horizontal", ControlsLayout.GetAxis(DPadKey.KEY_RIGHT));
        // Binding an axis switches that key's control type to AXIS.
        Assert.Equal(ControlType.AXIS, ControlsLayout.GetControlType(DPadKey.KEY_RIGHT));
        Assert.Equal(1f, WorldMap.GetCurrentPosition().x);
        // A second read keeps them.
        Game.GetCurrentProfile().Read();
        Assert.Equal(KeyCode.Z, ControlsLayout.GetKey(DPadKey.KEY_JUMP));

        // Z now jumps, and the map opens on the saved level.
        scene.Key(KeyCode.Z);
        // Z now confirms. The first press picks Play and the second opens the map on 1-2, the
        // saved x of 1; the third starts it.
        scene.Key(KeyCode.Z);
        Assert.Equal("1-2", Text(scene, "WorldMap.Level"));
        scene.Key(KeyCode.Z);
        Assert.Equal("Level 1-2", Text(scene, "LevelStart.Id"));
    }

    [Fact]
    public void AnOldSaveIsMigratedOnceAndABrokenOneSkipped()
    {
        // As on a fresh start: the profile is read before SteamHighscore has started.
        SteamHighscore.scoreuploadCall = null;
        // In the old line, the values after GAME_PROGRESS give lives 4, punk flag 1, blue diamonds
        // 42 and score 777. LEVEL_PROGRESS pairs an id with a status: 3 is perfect and 1 is
        // unlocked.
        Directory.CreateDirectory(m_folder);
        string old = Path.Combine(m_folder, "profiles.sav");
        File.WriteAllText(old, "PROFILE x GAME_PROGRESS 0 0 4 1 42 777 ACHIEVEMENTS 0 LEVEL_PROGRESS 1-1 3 1-2 1 RETRO_LEVELS");
        GameScene scene = Scene();
        GameProgress progress = Game.GetGameProgress();
        Assert.Equal(4, progress.GetLives());
        Assert.True(progress.IsPunk());
        Assert.Equal(42u, progress.GetBlueDiamondsCount());
        Assert.Equal(777u, progress.GetScore());
        Assert.Equal(GameProgress.LevelStatus.LEVEL_PERFECT, progress.CheckLevelStatus("1-1"));
        Assert.Equal(GameProgress.LevelStatus.LEVEL_UNLOCKED, progress.CheckLevelStatus("1-2"));
        // The classic levels are there on the run that migrated.
        ToClassicList(scene);
        PlaySelected(scene);
        Assert.Equal("classicmode01", Game.GetCurrentLevel().m_name);
        progress.SetLives(2);
        Engine.Quit();

        // A different old file is not read again: lives stay at the 2 set before the quit and
        // score at 777, so migration runs once.
        File.WriteAllText(old, "PROFILE x GAME_PROGRESS 0 0 9 0 1 1 ACHIEVEMENTS LEVEL_PROGRESS RETRO_LEVELS");
        Scene();
        Assert.Equal(2, Game.GetGameProgress().GetLives());
        Assert.Equal(777u, Game.GetGameProgress().GetScore());

        // In a wiped folder, a save whose lives field is not a number is skipped, leaving 5 lives
        // and score 0.
        Directory.Delete(m_folder, true);
        Directory.CreateDirectory(m_folder);
        File.WriteAllText(old, "GAME_PROGRESS 0 0 lives ACHIEVEMENTS");
        Scene();
        Assert.Equal(5, Game.GetGameProgress().GetLives());
        Assert.Equal(0u, Game.GetGameProgress().GetScore());
    }

    [Fact]
    public void ProgressionRules()
    {
        GameScene scene = Scene();
        GameProgress progress = Game.GetGameProgress();
        ToMap(scene);

        // Perfect on all of N-1 to N-9 unlocks the bonus level N-10.
        for (int i = 1; i < 9; i++)
        {
            // This sets only 1-1 to 1-8, so 1-10 stays locked until 1-9 is also perfect.
            progress.SetLevelStatus("1-" + i, GameProgress.LevelStatus.LEVEL_PERFECT);
        }
        Assert.Equal(GameProgress.LevelStatus.LEVEL_LOCKED, progress.CheckLevelStatus("1-10"));
        progress.SetLevelStatus("1-9", GameProgress.LevelStatus.LEVEL_PERFECT);
        Assert.Equal(GameProgress.LevelStatus.LEVEL_UNLOCKED, progress.CheckLevelStatus("1-10"));

        // In world 8, finishing 8-9 makes 8-10 perfect at once.
        progress.AddLevel("8-9");
        progress.AddLevel("8-10");
        progress.SetLevelStatus("8-9", GameProgress.LevelStatus.LEVEL_COMPLETED);
        Assert.Equal(GameProgress.LevelStatus.LEVEL_PERFECT, progress.CheckLevelStatus("8-10"));

        // A plain finish keeps a perfect level perfect, and unlocks the next one.
        Game.StartLevel("level_1_9", "1-9");
        progress.SetLevelFinished(Game.GameTaskParam.LEVEL_FINISHED, true);
        Assert.Equal(GameProgress.LevelStatus.LEVEL_PERFECT, progress.CheckLevelStatus("1-9"));
        Assert.Equal(GameProgress.LevelStatus.LEVEL_UNLOCKED, progress.CheckLevelStatus("2-1"));
        Assert.Equal("2-1", GameProgress.LastPlayedId);
        Assert.Equal(string.Empty, progress.GetCurrentLevelId());
        Assert.Equal("1-9", Game.GetCurrentLevelId());

        // 100 blue diamonds give a life.
        progress.SetBlueDiamondsCount(95);
        // 95 + 7 = 102 reaches 100: lives go from 5 to 6, 2 diamonds remain, and the 1up clip goes
        // to the player's second AudioSource.
        progress.UpdateBlueDiamondCount(7);
        Assert.Equal(6, progress.GetLives());
        Assert.Equal(2u, progress.GetBlueDiamondsCount());
        Assert.Equal("1up", Managers.AudioPlayer.gameObject.GetComponents<AudioSource>()[1].clip.name);
        Assert.Equal(0u, Game.GetCurrentProfile().GetUnlockedAchievementsNumber());
        // The held count is now 95, below 100, yet one achievement unlocks where the call before
        // had unlocked none.
        progress.UpdateBlueDiamondCount(93);
        Assert.Equal(1u, Game.GetCurrentProfile().GetUnlockedAchievementsNumber());

        // With this cheat a lost life is ignored. The all-levels cheat then reports the unlocked
        // 2-1 as completed.
        progress.SetCheat(GameProgress.Cheat.CHEAT_DONT_LOSE_LIFES, true);
        progress.UpdateLives(-1);
        Assert.Equal(6, progress.GetLives());
        progress.SetCheat(GameProgress.Cheat.CHEAT_ALL_LEVELS_AVAILABLE, true);
        Assert.Equal(GameProgress.LevelStatus.LEVEL_COMPLETED, progress.CheckLevelStatus("2-1"));
    }
}

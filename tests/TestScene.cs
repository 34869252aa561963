using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a save folder of its own; Scene() builds the game's scene on it and runs the
/// loading screen's two seconds.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string m_folder = Path.Combine(Path.GetTempPath(), "platformer-test-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Application.persistentDataPath = m_folder;
        SteamManager.Initialized = true;
        ShopManager.AnswerPaidForTest(false);
    }

    protected GameScene Scene()
    {
        GameScene scene = GameScene.Build();
        // A leaderboard of the test's own, so scores uploaded by other tests stay out.
        scene.Highscore.LeaderboardName = "board-" + Guid.NewGuid().ToString("N");
        scene.Wait(2.1f);
        return scene;
    }

    protected static string Selected(GameScene scene)
    {
        GameObject button = scene.Menu.m_currentbuttons[scene.Menu.m_currentbutton];
        Assert.True(button.GetComponent<WobblingButton>().m_wobbling);
        return button.name;
    }

    /// <summary>Play, then normal world: the map, with the intro already seen.</summary>
    protected static void ToMap(GameScene scene)
    {
        Game.m_firstGameStart = false;
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.Space);
    }

    /// <summary>Play, then classic levels, from the main menu: the classic list.</summary>
    protected static void ToClassicList(GameScene scene)
    {
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        scene.Wait(0.6f);
    }

    /// <summary>Jump on the map's selected level, then past the level start screen.</summary>
    protected static void PlaySelected(GameScene scene)
    {
        scene.Key(KeyCode.Space);
        scene.Wait(3.5f);
    }

    protected static string Text(GameScene scene, string name)
    {
        return scene.Find(name).GetComponent<UILabel>().text;
    }

    protected static bool Shown(GameScene scene, string screen)
    {
        return scene.Screens.Find(delegate(GameObject s) { return s.name == screen; }).activeInHierarchy;
    }
    protected static Game Game
    {
        get { return global::Game.GetGame(); }
    }

    public void Dispose()
    {
        if (Directory.Exists(m_folder))
        {
            Directory.Delete(m_folder, true);
        }
    }
}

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
        scene.Wait(2.1f);
        return scene;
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

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own data folder, and opens a scene as the start does.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A fresh folder for each test keeps one test's saves from reaching the next.
    /// </summary>
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // This is process-wide state, so tests run one at a time; it is set before the prefs are
        // reloaded.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        PlayerPrefs.Reload();
        Debug.Echo = false;
        // A fixed seed makes random choices repeat from run to run.
        UnityEngine.Random.InitState(1);
        Engine.Reset();
        // The service singleton outlives Engine.Reset, so it is emptied separately.
        Singleton<ServiceLocator>.Instance.DestroyServices();
        Scenes.Register();
    }

    protected static void Open(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Step(Host.Frame);
    }

    // Starts as the player does: the Startup scene logs in and loads the save, then the gym opens.
    protected static void StartGame()
    {
        Open(Scenes.First);
        for (int i = 0; i < 300 && Engine.ActiveScene != "_Gym"; i++) Engine.Step(Host.Frame);
        Assert.Equal("_Gym", Engine.ActiveScene);
        Engine.Run(0.5f, Host.Frame);
    }

    protected static T Service<T>() => Singleton<ServiceLocator>.Instance.GetService<T>();

    public void Dispose()
    {
        // The exceptions are copied before Reset clears them, and the assert comes last so the
        // folder is deleted even when it fails.
        var errors = Engine.Exceptions.ToArray();
        Engine.Reset();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        Assert.Empty(errors);
    }
}

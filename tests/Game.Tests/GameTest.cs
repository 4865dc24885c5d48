using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own data folder, and opens a scene as the start does.
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        PlayerPrefs.Reload();
        Debug.Echo = false;
        Engine.Reset();
        Scenes.Register();
    }

    protected static void Open(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Step(Host.Frame);
    }

    protected static T Service<T>() => Singleton<ServiceLocator>.Instance.GetService<T>();

    public void Dispose()
    {
        var errors = Engine.Exceptions.ToArray();
        Engine.Reset();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }
}

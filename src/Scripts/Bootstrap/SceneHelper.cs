/*
 * Reloads the Startup scene by name, replacing the scenes currently loaded.
 */
using UnityEngine.SceneManagement;

public static class SceneHelper
{
    public const string STARTUP_SCENE = "Startup";

    public static void LoadStartup()
    {
        SceneManager.LoadScene(STARTUP_SCENE);
    }
}

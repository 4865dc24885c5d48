using UnityEngine;

// The scenes Unity would load from scene files, built in code: each object and serialized reference as the scene sets it.
public static class Scenes
{
    public const string First = "_Gym";

    public static void Register()
    {
        Engine.RegisterScene("_Gym", BuildGym);
    }

    public static void BuildGym()
    {
        new GameObject("Bootstrapper").AddComponent<GymBootstrapper>();
    }
}

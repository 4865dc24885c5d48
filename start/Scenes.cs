using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scenes Unity would load from scene files, built in code: each object and serialized reference as the scene sets it.
// The gym scene's parts are built by area, one file each (Gym*.cs).
public static partial class Scenes
{
    public const string First = "Startup";

    public static void Register()
    {
        Engine.RegisterScene("Startup", BuildStartup);
        Engine.RegisterScene("_Gym", BuildGym);
        Engine.RegisterScene("RoomEditor", BuildRoomEditor);
        Engine.RegisterScene("Internal", BuildInternal);
    }

    public static void BuildStartup()
    {
        var startup = new GameObject("Startup").AddComponent<Startup>();
        SceneBuilder.FillBlanks(startup);
    }

    public static void BuildGym()
    {
        new GameObject("Bootstrapper").AddComponent<GymBootstrapper>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Camera camera = MainCamera();
        var hud = new GameObject("HUD", typeof(RectTransform)).transform;
        hud.gameObject.layer = 5;
        GymWorld(camera);
        GymEconomy(hud);
        GymInputAndShop(hud);
        GymCustomers(hud);
        GymStaffAndCompetitions(hud);
        GymQuests(hud);
        GymCloud(hud);
    }

    // The main camera looks down at the gym from under a holder that the camera modules move and turn.
    public static Camera MainCamera()
    {
        var holder = new GameObject("CameraHolder").transform;
        var camera = SceneBuilder.Add<Camera>(holder, "Main Camera");
        camera.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 6f;
        camera.transform.localPosition = new Vector3(-10f, 14f, -10f);
        camera.transform.localRotation = Quaternion.Euler(45f, 45f, 0f);
        var zoom = SceneBuilder.Add<Camera>(camera.transform, "ZoomCamera");
        zoom.orthographic = true;
        zoom.orthographicSize = 6f;
        return camera;
    }
}

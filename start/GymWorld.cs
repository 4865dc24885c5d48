using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The gym scene's gym world, rooms, walls, placement.
    private static void GymWorld(Camera camera)
    {
        new GameObject("WorldUIContainer");
        new GameObject("GymNavMeshBuilder").AddComponent<GymNavMeshBuilder>();
        GameObject confirmWidget = ConfirmWidgetPrefab();
        var placer = new GameObject("EntityPlacer").AddComponent<EntityPlacer>();
        SceneBuilder.Set(placer, "ConfirmWidgetPrefab", confirmWidget);
        var roomPlacer = new GameObject("RoomPlacer").AddComponent<RoomPlacer>();
        SceneBuilder.Set(roomPlacer, "ConfirmWidgetPrefab", confirmWidget);
        SceneBuilder.FillBlanks(roomPlacer);

        // The portrait studio: a camera far from the gym that renders the customised model to a texture.
        var studio = new GameObject("PhotoStudio", typeof(Camera), typeof(PhotoStudio));
        studio.transform.position = new Vector3(0f, -50f, 0f);
        SceneBuilder.Set(studio.GetComponent<PhotoStudio>(), "Camera", studio.GetComponent<Camera>());
        SceneBuilder.FillBlanks(studio.GetComponent<PhotoStudio>());
    }

    // The placement bar over the item or room being placed: confirm, cancel, sell, rotate.
    private static GameObject ConfirmWidgetPrefab()
    {
        using (Engine.BuildAssets())
        {
            var widget = new GameObject("ConfirmWidget", typeof(RectTransform)).AddComponent<ConfirmWidget>();
            foreach (var (field, label) in new[] { ("ConfirmButton", "OK"), ("CancelButton", "Cancel"), ("DeleteButton", "Sell"), ("RotateRightButton", "Rotate") })
            {
                SceneBuilder.Set(widget, field, SceneBuilder.LabelledButton(widget.transform, field.Replace("Button", ""), label));
            }
            return widget.gameObject;
        }
    }
}

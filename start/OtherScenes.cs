using UnityEngine;

public static partial class Scenes
{
    // The room editor tool's scene (issue 17).
    public static void BuildRoomEditor()
    {
    }

    // The internal support tool's scene: load any save by its upload id (issue 17).
    public static void BuildInternal()
    {
    }
}

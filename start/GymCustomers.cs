using UnityEngine;

public static partial class Scenes
{
    // The gym scene's customers, regulars and the selection panels (issues 10, 11).
    private static void GymCustomers(Transform hud)
    {
    }
}

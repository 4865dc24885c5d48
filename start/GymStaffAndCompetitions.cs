using UnityEngine;

public static partial class Scenes
{
    // The gym scene's staff, headhunter, competitions and minigames (issues 12, 13).
    private static void GymStaffAndCompetitions(Transform hud)
    {
    }
}

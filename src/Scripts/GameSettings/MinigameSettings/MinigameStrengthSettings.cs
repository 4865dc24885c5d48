/*
 * Strength minigame tuning: stop attempts, pointer start speed and its per-game increase,
 * animation timings, and points per zone.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Minigame_Strength", menuName = "Settings/MinigameStrength")]
public class MinigameStrengthSettings : MinigameSettings
{
    /// <summary>
    /// Defaults to zero, unlike the green zone's 10 and the yellow zone's 5.
    /// </summary>
    public int PointsRedZone;
    [Header("Strength")] 
    public int StopAttempts = 3;
    public float WaitTimeAtStart = 5f;
    public float InitPointerSpeed = 200f;
    public float PreparationAnimationDuration = 3f;
    public float FinishUpAnimationDuration = 5f;
    [Range(0f, 1f)]
    public float SpeedIncreasePerGame = 0.25f;

    public int PointsGreenZone = 10;
    public int PointsYellowZone = 5;
}

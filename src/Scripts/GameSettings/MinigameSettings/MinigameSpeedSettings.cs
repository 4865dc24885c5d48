/*
 * Speed minigame tuning: borders, animation durations, line timing and speed, floaty speeds, and
 * how many direction changes a line makes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Minigame_Speed", menuName = "Settings/MinigameSpeed")]
public class MinigameSpeedSettings : MinigameSettings
{
    [Space(10)]
    public Vector4 GameBordersLRUD;
    public Vector4 BorderOffsetForFloaties;

    [Space(10)] 
    public float PreparationAnimationDuration;
    public float FinishUpAnimationDuration;

    [Header("Speed")]
    public int PointsPerHit = 5;
    public float LineTravelTime = 15f;
    public float SecondLineDelay = 2f;
    public float LineBaseSpeed = 0.3f;
    public float LineSpeedDeviation = 0.5f;
    public float MinSegmentDistance = 0.3f;

    [Space(10)]
    [Range(0.01f, 1f)]
    public float FloatyRegularSpeed = 0.03f;
    [Range(0.01f, 1f)]
    public float FloatyBlastSpeed = 0.1f;
    public float FloatyBlastDistanceFromCurrentPosition = 1f;
    /// <summary>
    /// The tooltips mark Min as inclusive and Max as exclusive, so with the defaults the count
    /// spans 10 to 15. Max must stay above Min for that range to be non-empty.
    /// </summary>
    [Tooltip("Inclusive")]
    public int MinLineDirectionChanges = 10;
    [Tooltip("Exclusive")]
    public int MaxLineDirectionChanges = 16;
}

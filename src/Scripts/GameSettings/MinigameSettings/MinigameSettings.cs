using UnityEngine;

/// <summary>
/// Abstract base shared by the minigame settings assets. It holds title, instruction, result texts
/// and the competition room offset, while each subclass adds its own tuning.
/// </summary>
public abstract class MinigameSettings : GymWorld.Settings
{
    [Header("General")] 
    public string GameTitle;
    [TextArea(1, 5)] public string Instructions;
    public string Hint;

    [Header("Results")]
    public string ResultsTitle;
    [TextArea(1, 5)] public string ResultsContents;

    /// <summary>
    /// Keeps a {0} placeholder for the count to be formatted in.
    /// </summary>
    public string TriesLeft = "{0} TRIES LEFT";

    [Header("Room Creation Settings")] 
    public Vector3 CompetitionRoomOffset;
}

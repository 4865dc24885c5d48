/*
 * Offline progress tuning: chunk length in minutes and an experience divider.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Offline", menuName = "Settings/Offline")]
public class OfflineSettings : GymWorld.Settings
{
    public int MinutesOfflineChunk = 10;
    public int NextLevelTotalExperienceDivider = 2000;
}

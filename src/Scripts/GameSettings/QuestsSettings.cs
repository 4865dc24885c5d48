/*
 * Quest list and daily tasks, with daily tasks unlocked at level 5 and a reset every 1440 minutes,
 * which is 24 hours.
 */
using GymWorld;
using UnityEngine;

namespace Quests
{

    [CreateAssetMenu(menuName = "Settings/Quests")]
    internal class QuestsSettings: Settings
{
    public Quest[] Quests;

    [Header("Daily Tasks")]
    public PlayerTask[] DailyTasks;
    public int DailyLevelUnlocked = 5;
    public int DailyMinutesReset = 1440;
}

}

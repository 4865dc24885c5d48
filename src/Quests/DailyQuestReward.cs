/*
 * Pays a daily quest reward whose coin and gem amounts depend on the task type and the player's
 * level.
 */
using System.Linq;
using UnityEngine;

namespace Quests {
    // the coins or gems of the DailyQuestRewardData row of the player's level
    [CreateAssetMenu(menuName = "Quests/Reward/DailyQuestReward")]
    public class DailyQuestReward : Reward {
        [SerializeField] DailyTaskType Type;

        protected override int GetCoins() {
            var d = GetData();
            // The int value of Type picks Q1, Q2, Q3 or the overall amount, in that order; a value
            // above 3 throws.
            return new[] { d.Q1CoinsReward, d.Q2CoinsReward, d.Q3CoinsReward, d.QOverallCoinsReward }[(int)Type];
        }

        protected override int GetGems() {
            var d = GetData();
            return new[] { d.Q1GemsReward, d.Q2GemsReward, d.Q3GemsReward, d.QOverallGemsReward }[(int)Type];
        }

        DailyQuestRewardData GetData() {
            int level = ServiceLocator.Instance.GetService<ILevelXPService>().Level.Value;
            var rewards = ServiceLocator.Instance.GetService<ISettingsService>().GetDailyQuestRewards();
            // Takes the last row in list order whose Level is at most the player's. With rows 1, 5
            // and 10, level 7 gives row 5; level 0 matches none and falls back to the first row.
            return rewards.LastOrDefault(r => r.Level <= level) ?? rewards[0];
        }
    }
}

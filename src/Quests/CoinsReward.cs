/*
 * Grants a fixed, inspector-set number of coins and no gems.
 */
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Reward/Coins")]
    public class CoinsReward : Reward {
        [SerializeField] int Amount;

        protected override int GetCoins() {
            return Amount;
        }

        protected override int GetGems() {
            return 0;
        }
    }
}

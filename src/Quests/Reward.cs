/*
 * Turns a reward asset into what the UI shows and what the player gets. Subclasses supply the coin
 * and gem amounts. The icon and text choice and the actual grant both check the same
 * gems-greater-than-zero condition, so the shown reward matches the granted one.
 */
using UnityEngine;

namespace Quests {
    public class RewardInfo {
        public Sprite RewardIcon;
        public string RewardAmount;
    }

    // a reward pays in gems when it has any, otherwise in coins
    public abstract class Reward : ScriptableObject {
        protected abstract int GetCoins();
        protected abstract int GetGems();

        /// <summary>
        /// Reads the icon set from the settings service. If gems are above zero, the text is the
        /// gem count with the hard-currency icon; otherwise it is the coin count with the coins
        /// icon.
        /// </summary>
        public RewardInfo GetRewardInfo() {
            var icons = ServiceLocator.Instance.GetService<ISettingsService>().Load<IconSettings>();
            int gems = GetGems();
            return new RewardInfo {
                RewardIcon = gems > 0 ? icons.GetIcon(IconType.HardCurrency) : icons.CoinsIcon,
                RewardAmount = CurrencyFormatter.CurrencyToString(gems > 0 ? gems : GetCoins())
            };
        }

        /// <summary>
        /// Credits gems or coins and sends the matching analytics source event, with ownerId as the
        /// source id.
        /// </summary>
        public void Award(string ownerId) {
            var analytics = ServiceLocator.Instance.GetService<IAnalyticsService>();
            int gems = GetGems();
            if(gems > 0) {
                ServiceLocator.Instance.GetService<IGemsService>().Add(gems);
                analytics.TrackGemsSource("reward", ownerId, gems);
            } else {
                ServiceLocator.Instance.GetService<ICoinsService>().Add(CoinsVerb.Reward, GetCoins(), true);
                analytics.TrackCoinsSource("reward", ownerId, GetCoins());
            }
        }

        /// <summary>
        /// Builds the display info before crediting, then awards using the asset's name as the
        /// owner id.
        /// </summary>
        public RewardInfo GetRewardInfoAndAward() {
            var info = GetRewardInfo();
            Award(name);
            return info;
        }
    }
}

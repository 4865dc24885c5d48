/*
 * Becomes true once the customer tier rises above its value at the moment OnCheckChanged runs.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/TierChange")]
    class CheckTierChange : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var ascensionService = ServiceLocator.Instance.GetService<IAscensionService>();

            // Read once; e.g. start 2, a later tier 3 gives true, and a drop back to 2 gives
            // false.
            int startTier = ascensionService.CustomerTier.Value;

            return
                ascensionService.CustomerTier
                .Select(tier => tier > startTier)
                .StartWith(false);
        }
    }
}

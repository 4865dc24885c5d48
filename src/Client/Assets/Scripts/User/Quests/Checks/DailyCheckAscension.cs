/*
 * Becomes true once the customer tier exceeds the tier read when OnCheckChanged runs, starting
 * from false; e.g. start 1, tier 2 gives true.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/DailyCheckAscension")]
    public class DailyCheckAscension : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var ascService = ServiceLocator.Instance.GetService<IAscensionService>();

            var start = ascService.CustomerTier.Value;

            return
                ascService.CustomerTier
                .Select(tier => tier > start)
                .StartWith(false);
        }
    }
}

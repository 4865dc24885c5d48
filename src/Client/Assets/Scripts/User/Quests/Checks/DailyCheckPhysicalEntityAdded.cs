/*
 * Starts false and emits true on each entity added to the gym; removals emit nothing, so once true
 * it stays true for that subscription.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName="Quests/Check/DailyCheckPhysicalEntityAdded")]
    public class DailyCheckPhysicalEntityAdded : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var gymService = ServiceLocator.Instance.GetService<IGymService>();

            return
                gymService.AllEntities.ObserveAdd()
                .Select(_ => true)
                .StartWith(false);
        }
    }
}

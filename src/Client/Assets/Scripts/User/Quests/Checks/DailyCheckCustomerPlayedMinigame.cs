/*
 * Starts false, then for each new regular result from the competitions service emits whether the
 * tuple's second item is above zero, so a second item of 0 yields false.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/DailyCheckCustomerPlayedMinigame")]
    class DailyCheckCustomerPlayedMinigame : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var competitions = ServiceLocator.Instance.GetService<ICompetitionsService>();

            return
                competitions.OnRegularNewResult()
                .Select(tuple => {
                    var times = tuple.Item2;
                    return times > 0;
                })
                .StartWith(false);
        }
    }
}

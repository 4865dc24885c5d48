/*
 * Forwards the visit service's flag for whether the first speed-up is enabled, adding no
 * transformation or initial value.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/SpeedupExists")]
    class CheckSpeedupExists : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var visitService = ServiceLocator.Instance.GetService<IVisitDirectorService>();
            return visitService.IsTheFirstSpeedupEnabled;
        }
    }
}

/*
 * Compares the total customer speed-ups with Value for each total the visit service emits; e.g.
 * LesserOrEqual, Value 3 and total 4 gives false.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/CustomerSpeedUpAccumulator")]
    class CheckSpeedUpAccumulator : CheckValue<int> {
        public override IObservable<bool> OnCheckChanged(string id) {
            var visitService = ServiceLocator.Instance.GetService<IVisitDirectorService>();

            return visitService.TotalSpeedUps
                .Select(speedUps => Operator.Compare<int>(speedUps, Value));
        }
    }
}

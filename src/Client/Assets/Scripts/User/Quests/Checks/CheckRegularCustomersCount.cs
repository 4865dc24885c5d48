/*
 * Compares the number of regular customers with Value using the configured operator.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/RegularCustomersCount")]
    class CheckRegularCustomersCount : CheckValue<int> {
        public override IObservable<bool> OnCheckChanged(string id) {
            var visitDirector = ServiceLocator.Instance.GetService<VisitDirector>();

            // Passing true makes ObserveCountChanged emit the current count on subscribe, so a
            // result appears without waiting for a change.
            return
                visitDirector.RegularCustomers.ObserveCountChanged(true)
                .Select(regularsCount => Operator.Compare<int>(regularsCount, Value));
        }
    }
}

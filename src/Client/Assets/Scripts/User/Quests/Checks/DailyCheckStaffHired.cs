/*
 * Starts false and emits true whenever a staff contract is added to the service's collection;
 * removals produce no emission.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName="Quests/Check/DailyCheckStaffHired")]
    class DailyCheckStaffHired : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var staffService = ServiceLocator.Instance.GetService<IStaffService>();

            return
                staffService.StaffContracts.ObserveAdd()
                .Select(_ => true)
                .StartWith(false);
        }
    }
}

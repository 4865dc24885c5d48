/*
 * True while a contract exists for the configured staff type.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/StaffExists")]
    class CheckStaff : QuestCheck {
        [SerializeField] StaffType staffType;

        public override IObservable<bool> OnCheckChanged(string id) {
            var staff = ServiceLocator.Instance.GetService<Staff>();

            System.Func<bool> checkFunc = () => staff.GetContractFor(staffType) != null;

            // Any change in contract count triggers evaluation, including other staff types; the
            // initial value comes from the lookup made at construction.
            return
                staff.State.StaffContracts.ObserveCountChanged()
                .Select(_ => checkFunc())
                .StartWith(checkFunc());
        }
    }
}

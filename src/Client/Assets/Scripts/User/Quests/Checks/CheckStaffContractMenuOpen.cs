/*
 * Emits true while the headhunter controller's active item is of the configured staff type, and
 * false when it is null or of another type.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/StaffContractMenuOpen")]
    class CheckStaffContractMenuOpen : QuestCheck {
        [SerializeField] StaffType staffType;

        public override IObservable<bool> OnCheckChanged(string id) {
            var headhunterWidget = ServiceLocator.Instance.GetService<HeadhunterWidget.IHeadHunterController>();
            return
                headhunterWidget.ActiveItem
                .Select(item => item != null && item.Type == staffType);
        }
    }
}

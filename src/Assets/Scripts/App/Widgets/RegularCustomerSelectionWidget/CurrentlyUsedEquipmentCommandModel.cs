/*
 * Queue entry for equipment the customer is already using with no executor command behind it: the
 * icon comes from the used equipment and the time text from its live usage countdown.
 */
using System;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class CurrentlyUsedEquipmentCommandModel : ICustomerCommandModel
    {
        private readonly RegularCustomer _regular;

        public CurrentlyUsedEquipmentCommandModel(RegularCustomer regularCustomer)
        {
            _regular = regularCustomer;
        }

        public IObservable<string> UseTime
        {
            get
            {
                // Only positive countdown values are formatted; zero and negative ticks produce no
                // update.
                return _regular.StateEquipmentUse.UsageCountdown
                    .Where(usageCountdown => { return usageCountdown > 0; })
                    .Select(TimeUtil.TimeToString);
            }
        }

        public Sprite GetIcon()
        {
            return _regular.StateEquipmentUse.Target.Equipment.Purchasable.Image;
        }
    }
}

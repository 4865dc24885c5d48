/*
 * Wraps one executor command for the queue view and picks the icon and time text by the command's
 * name: "Use" commands show the equipment image and a usage time, while all others show a go-to
 * icon and the fixed text "GOTO".
 */
using System;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class CustomerCommandModel : ICustomerCommandModel
    {
        private readonly CustomerCommand _command;
        private readonly RegularCustomer _regular;

        public CustomerCommandModel(CustomerCommand command, RegularCustomer regular)
        {
            _command = command;
            _regular = regular;
        }

        public IObservable<string> UseTime
        {
            get
            {
                if (_command.Name == "Use")
                {
                    // StartWith emits the full use time at once, before any countdown tick
                    // arrives.
                    return _regular.StateEquipmentUse.UsageCountdown
                        .Select(usageCountdown =>
                        {
                            // The live countdown applies only to the command now executing; for
                            // any other command, or when the countdown is -1, the full use time is
                            // shown, e.g. a second queued Use with UseTime 30 keeps showing 30
                            // while the first ticks down.
                            if (_regular.RegularCommandExecutor.CommandBeingExecuted != _command || usageCountdown == -1)
                            {
                                usageCountdown = _command.EntityView.Equipment.Usable.UseTime;
                            }
                            return TimeUtil.TimeToString(usageCountdown);
                        }).StartWith(TimeUtil.TimeToString(_command.EntityView.Equipment.Usable.UseTime));
                }
                return Observable.Return("GOTO");
            }
        }

        public CustomerCommand Command
        {
            get { return _command; }
        }

        public Sprite GetIcon()
        {
            if (_command.Name == "Use")
            {
                return _command.EntityView.Equipment.Purchasable.Image;
            }
            // Non-Use commands read the go-to icon from icon settings loaded through the service
            // locator.
            return Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<IconSettings>().GetIcon(IconType.GoToCommand);
        }
    }
}

/*
 * A quest check that becomes true once the first regular customer has at least one command. It
 * re-emits on every change to the command count.
 */
using System;
using UnityEngine;
using UniRx;
using System.Linq;
using CustomerBehaviourSystem;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/FirstRegularHasACommand")]
    class CheckFirstRegularHasACommand : QuestCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            IVisitDirectorService visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            ReactiveCollection<RegularCustomer> regulars = visitDirectorService.RegularCustomers;
            if (regulars.Count > 0)
                return ObserveCommandCountChanges(regulars[0]);

            // With no regulars yet, nothing is emitted until the first one is added. Take(1) ties
            // the check to that customer only.
            return regulars.ObserveAdd().Take(1)
                .SelectMany(e => ObserveCommandCountChanges(e.Value));
        }

        IObservable<bool> ObserveCommandCountChanges(RegularCustomer regularCustomer)
        {
            // Passing true emits the current count at once, so a customer who already has commands
            // reports true immediately.
            return regularCustomer.Commands.ObserveCountChanged(true)
                .Select(count => count > 0);
        }
    }
}

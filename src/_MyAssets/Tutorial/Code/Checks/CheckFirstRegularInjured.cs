/*
 * A quest check that reports whether the first regular customer is injured, read as a recovery
 * time above zero. If no regular exists yet, it waits for the first one added.
 */
using System;
using UnityEngine;
using UniRx;
using System.Linq;
using CustomerBehaviourSystem;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/FirstRegularInjured")]
    class CheckFirstRegularInjured : QuestCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            IVisitDirectorService visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            ReactiveCollection<RegularCustomer> regulars = visitDirectorService.RegularCustomers;
            if (regulars.Count > 0)
                return ObserveInjured(regulars[0]);

            return regulars.ObserveAdd().Take(1)
                .SelectMany(e => ObserveInjured(e.Value));
        }

        IObservable<bool> ObserveInjured(RegularCustomer regularCustomer)
        {
            // A recovery time of 0 or less maps to false, so the check returns to false once
            // recovery ends.
            return regularCustomer.State.Injury.RecoveryTime
                .Select(recoveryTime => recoveryTime > 0);
        }
    }
}

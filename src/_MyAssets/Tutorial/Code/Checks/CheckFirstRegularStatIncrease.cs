/*
 * A quest check that becomes true when the first regular customer's chosen stat has risen by at
 * least Increase over a baseline. The baseline is kept in the per-quest State that QuestService
 * returns for the id, and it is taken when that customer is first observed.
 */
using System;
using UnityEngine;
using UniRx;
using System.Linq;
using CustomerBehaviourSystem;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/FirstRegularStatIncrease")]
    class CheckFirstRegularStatIncrease : QuestCheck
    {
        class State
        {
            /// <summary>
            /// -1 means no baseline has been recorded yet. Once set, the value is kept rather than
            /// taken again.
            /// </summary>
            public int StartingValue;

            public State()
            {
                StartingValue = -1;
            }
        }

        [SerializeField]
        StatName StatName;

        [SerializeField]
        int Increase;

        public override IObservable<bool> OnCheckChanged(string id)
        {
            State state = Singleton<ServiceLocator>.Instance.GetService<QuestService>().GetQuestState<State>(id);
            IVisitDirectorService visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            ReactiveCollection<RegularCustomer> regulars = visitDirectorService.RegularCustomers;
            if (regulars.Count > 0)
                return ObserveStatChanges(regulars[0], state);

            return regulars.ObserveAdd().Take(1)
                .SelectMany(e => ObserveStatChanges(e.Value, state));
        }

        IObservable<bool> ObserveStatChanges(RegularCustomer regularCustomer, State state)
        {
            if (state.StartingValue < 0)
                state.StartingValue = regularCustomer.Stats.GetStat(StatName);
            return regularCustomer.Stats.OnChanged.Select(_ =>
            {
                var newValue = regularCustomer.Stats.GetStat(StatName);
                // Example: with a baseline of 10 and Increase of 5, a value of 14 gives false and
                // 15 gives true. Nothing is emitted before the first OnChanged.
                return newValue - state.StartingValue >= Increase;
            });
        }
    }
}

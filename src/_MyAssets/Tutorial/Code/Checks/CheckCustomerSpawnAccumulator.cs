/*
 * Counts customers added to the visit director and compares the running count with the configured
 * value, keeping the count in a state object fetched from the quest service by id.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/CustomerSpawnAccumulator")]
    class CheckCustomerSpawnAccumulator : CheckValue<int>
    {
        /// <summary>
        /// Holds the running count, starting at zero.
        /// </summary>
        class State
        {
            public int Accumulator;

            public State()
            {
                Accumulator = 0;
            }
        }

        public override IObservable<bool> OnCheckChanged(string id)
        {
            State state = Singleton<ServiceLocator>.Instance.GetService<QuestService>().GetQuestState<State>(id);
            VisitDirector director = Singleton<ServiceLocator>.Instance.GetService<VisitDirector>();
            // ObserveAdd fires only for additions, so removals never lower the count; incrementing
            // first means the third addition compares 3 with Value.
            return director.Customers
                .ObserveAdd()
                .Select(e =>
                {
                    state.Accumulator++;
                    return Operator.Compare(state.Accumulator, Value);
                });
        }
    }
}

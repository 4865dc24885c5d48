/*
 * Counts room placements in the quest state and, on each placement, emits the result of comparing
 * the running count with the configured value using the configured operator.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName="Quests/Check/RoomPlacedAccumulator")]
    class RoomPlacedAccumulator : CheckValue<int> {
        class State {
            public int Accumulator;

            public State() {
                Accumulator = 0;
            }
        }

        public override IObservable<bool> OnCheckChanged(string id) {
            var state = ServiceLocator.Instance.GetService<QuestService>()
                .GetQuestState<State>(id);

            var constructionService = ServiceLocator.Instance.GetService<IRoomPlacerService>();

            return
                constructionService.OnRoomPlaced()
                .Select(e => {
                    // Counting happens inside Select, so nothing is emitted before the first
                    // placement.
                    ++state.Accumulator;
                    return Operator.Compare<int>(state.Accumulator, Value);
                });
        }
    }
}

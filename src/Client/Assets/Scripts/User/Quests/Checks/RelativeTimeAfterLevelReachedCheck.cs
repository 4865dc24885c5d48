/*
 * Becomes true once a configured amount of game time has passed after the player first reaches a
 * level, keeping the deadline in per-quest state fetched by id.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/RelativeTimeAfterLevelReached")]
    class RelativeTimeAfterLevelReachedCheck : QuestCheck {
        class State {
            public float GameTimeLevelReached;

            public State() {
                // -1 marks that the level has not been reached yet.
                GameTimeLevelReached = -1;
            }
        }

        [SerializeField] int LevelReached;
        [SerializeField] float RelativeTime;

        public override IObservable<bool> OnCheckChanged(string id) {
            var state = ServiceLocator.Instance.GetService<QuestService>()
                .GetQuestState<State>(id);

            var levelService = ServiceLocator.Instance.GetService<ILevelXPService>();
            var gameTimeService = ServiceLocator.Instance.GetService<ITimeController>();

            return
                Observable.CombineLatest(
                    levelService.Level,
                    gameTimeService.TimeSinceGameStart,
                    (level, gameTime) => {
                        // The stored value is the deadline: with LevelReached 5 and RelativeTime
                        // 30, reaching level 5 at time 100 stores 130 and returns false, and the
                        // result turns true once time exceeds 130.
                        if(state.GameTimeLevelReached < 0) {
                            if(level >= LevelReached) {
                                state.GameTimeLevelReached = gameTime + RelativeTime;
                            }
                            return false;
                        } else {
                            return gameTime > state.GameTimeLevelReached;
                        }
                    }
                );
        }
    }
}

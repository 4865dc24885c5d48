/*
 * Compares play time since game start with Value using the configured operator, re-evaluating on
 * each time update.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/PlayTime")]
    public class CheckPlayTime : CheckValue<int> {
        public override IObservable<bool> OnCheckChanged(string id) {
            var gameTime = ServiceLocator.Instance.GetService<ITimeController>();

            // Value is an int, widened to float so it can be compared with the play time.
            Func<bool> checkFunc = () => Operator.Compare<float>(gameTime.TimeSinceGameStart.Value, Value);

            return
                gameTime.TimeSinceGameStart
                .Select(_ => checkFunc())
                .StartWith(checkFunc());
        }
    }
}

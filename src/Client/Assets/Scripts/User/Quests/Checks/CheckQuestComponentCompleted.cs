/*
 * Reports whether one configured quest is completed, as a stream of booleans read from the quest
 * service's status dictionary. It emits the current status on subscription, then the new value
 * whenever that quest's entry is added or replaced, logging each change.
 */
using System;
using UnityEngine;
using System.Linq;
using UniRx;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/QuestCompleted")]
    class CheckQuestComponentCompleted : QuestCheck {
        [QuestGUID]
        public string QuestID;

        public override IObservable<bool> OnCheckChanged(string id) {
            var questService = ServiceLocator.Instance.GetService<QuestService>();

            var completedOb =
                questService.State.QuestsStatus.ObserveAdd()
                .Where(e => e.Key.Equals(QuestID))
                .Select(e => {
                    var completed = e.Value;

                    Debug.LogFormat("CheckQuestCompleted[{0}] {2} -> {1}",
                        this.name, completed, QuestID);

                    return completed;
                })
                .StartWith(() => questService.IsQuestCompleted(QuestID));

            var uncompletedOb =
                questService.State.QuestsStatus.ObserveReplace()
                .Where(e => e.Key.Equals(QuestID))
                .Select(e => {
                    var completed = e.NewValue;

                    Debug.LogFormat("CheckQuestCompleted[{0}] {2} -> {1}",
                        this.name, completed, QuestID);

                    return completed;
                });

            return Observable.Merge(completedOb, uncompletedOb);
        }
    }
}

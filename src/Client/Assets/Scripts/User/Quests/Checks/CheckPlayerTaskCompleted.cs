/*
 * Starts with whether the named player task is already completed, then emits true each time that
 * task completes.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/PlayerTaskCompleted")]
    public class CheckPlayerTaskCompleted : QuestCheck {
        [SerializeField] string DailyName;

        public override IObservable<bool> OnCheckChanged(string id) {
            var tasksService = ServiceLocator.Instance.GetService<IPlayerTasksService>();
            // Trimming lets stray spaces in the asset field still match completed task names,
            // which are compared exactly.
            var trimmedName = DailyName.Trim();

            return
                tasksService.OnTaskCompleted()
                .Where(completedTask => completedTask == trimmedName)
                .Select(_ => true)
                .StartWith(tasksService.IsTaskCompleted(trimmedName));
        }
    }
}

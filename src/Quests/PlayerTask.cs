/*
 * A task asset that pairs a check with a description and rewards, and uses its name as its ID.
 * Description and progress come from the check when it implements IProgressCheck. Otherwise
 * progress is derived from the children of a CheckAnd, or from the task service's completion
 * events. GetProgressTarget follows the same three cases, so progress and target stay in step.
 * Award grants every reward under the task ID and records an analytics event.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/PlayerTask")]
    public class PlayerTask : ScriptableObject {
        [SerializeField] string Name;
        public QuestCheck Check;
        [SerializeField, Tooltip("Use {0} and {1} for formating")] string Description;
        [SerializeField] Reward[] Rewards;

        public string ID {
            get { return Name; }
        }

        public IObservable<string> OnDescriptionChange() {
            IProgressCheck progressCheck = Check as IProgressCheck;
            if(progressCheck != null) {
                return progressCheck.OnDescriptionChange(Description);
            } else {
                // Without progress reporting, the raw description is emitted once.
                return Observable.Return(Description);
            }
        }

        public IObservable<int> OnProgress() {
            var checkProgress = Check as IProgressCheck;

            // easy case, the check reports progress by itself
            if(checkProgress != null) {
                return checkProgress.OnProgress();
            }

            var tasksService = ServiceLocator.Instance.GetService<IPlayerTasksService>();
            var checkAnd = Check as CheckAnd;

            // in leftover case, PlayerTask was added as AND Check component
            // make it reactive = sum of all child's checks progress
            if(checkAnd != null) {
                // Each child counts 1 when it is complete or when the whole task is already
                // completed; with three children and two done, the sum is 2 against a target of 3.
                var checksProgress =
                    checkAnd.Checks.Select(
                        c => c.OnCheckChanged(ID)
                        .Select(completed => completed || tasksService.IsTaskCompleted(ID) ? 1 : 0)
                        .StartWith(tasksService.IsTaskCompleted(ID) ? 1 : 0)
                    );

                // CombineLatest needs a value from every child, which the StartWith above supplies
                // at once.
                return
                    Observable.CombineLatest(checksProgress)
                    .Select(progress => progress.Sum());
            }

            // general case, when the check is not IProgressCheck, report 1 once the task is completed
            return tasksService.OnTaskCompleted()
                .Where(id => id == ID)
                .Select(_ => 1)
                .StartWith(tasksService.IsTaskCompleted(ID) ? 1 : 0);
        }

        public int GetProgressTarget() {
            var checkProgress = Check as IProgressCheck;
            if(checkProgress != null) {
                return checkProgress.GetTargetProgress();
            }

            var checkAnd = Check as CheckAnd;
            if(checkAnd != null) {
                return checkAnd.Checks.Length;
            }

            // Single-step tasks use a target of 1 to match the 0-or-1 progress above.
            return 1;
        }

        public RewardInfo[] GetRewardInfo() {
            return Rewards.Select(r => r.GetRewardInfo()).ToArray();
        }

        public void Award() {
            Rewards.ForEach(r => r.Award(ID));

            // track analytics
            ServiceLocator.Instance.GetService<IAnalyticsService>()
                .TrackDailyClaimButton(ID);
        }
    }
}

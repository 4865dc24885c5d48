/*
 * Adapts one PlayerTask to the task widget. The player tasks service is fetched from the
 * ServiceLocator on each call that needs claim or completion state.
 */
using System;
using UniRx;
using Quests;

namespace TasksWidget
{
    public class PlayerTaskModel : IPlayerTaskModel
    {
        private readonly PlayerTask _task;

        public PlayerTaskModel(PlayerTask task)
        {
            _task = task;
        }

        public Quests.RewardInfo[] ClaimAward()
        {
            var playerTasks = ServiceLocator.Instance.GetService<IPlayerTasksService>();
            // The task's own Award runs before the service records the claim; the returned info is
            // the task's full reward list.
            _task.Award();
            playerTasks.ClaimRewardFor(_task.ID);
            return GetRewardsInfo();
        }

        public int GetProgressTarget()
        {
            return _task.GetProgressTarget();
        }

        public Quests.RewardInfo[] GetRewardsInfo()
        {
            return _task.GetRewardInfo();
        }

        public IObservable<bool> OnCompleted()
        {
            var playerTasks = ServiceLocator.Instance.GetService<IPlayerTasksService>();
            // Starts with the current completion state, then emits true for each completion event
            // carrying this task's ID.
            return playerTasks.OnTaskCompleted().Where((id) => _task.ID == id).Select((_) => true).StartWith(playerTasks.IsTaskCompleted(_task.ID));
        }

        public IObservable<string> OnDescriptionChange()
        {
            return _task.OnDescriptionChange();
        }

        public IObservable<int> OnProgress()
        {
            return _task.OnProgress().Select((progress) =>
            {
                int target = GetProgressTarget();
                // Caps progress at the target: with target 5, a raw 7 is reported as 5, so the bar
                // and text never overshoot.
                if (progress > target)
                {
                    progress = target;
                }
                return progress;
            });
        }

        public bool IsRewardClaimed()
        {
            var playerTasks = ServiceLocator.Instance.GetService<IPlayerTasksService>();
            return playerTasks.IsRewardClaimedFor(_task.ID);
        }
    }
}

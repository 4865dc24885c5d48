/*
 * Service contract for daily player tasks with init, late init, destroy and tick hooks: it lists
 * dailies, reports completions and reward claims by task ID as streams, and counts down to the
 * daily reset.
 */
using System;
using UniRx;

namespace Quests
{
    public interface IPlayerTasksService : IService, IInitializable, ILateInitializable, IDestroyable, ITickable
    {
        bool AreDailiesAvailable();
        PlayerTask[] GetDailyTasks();

        IObservable<string> OnTaskCompleted();
        bool IsTaskCompleted(string id);

        IObservable<string> OnTaskRewardClaimed();
        void ClaimRewardFor(string id);
        bool IsRewardClaimedFor(string id);

        ReactiveProperty<double> DailyTasksResetCountdown { get; }
        IObservable<Unit> OnDailyTasksReset();
    }
}

using System;
using Quests;
using UniRx;

namespace TasksWidget
{
    public interface ITasksWidgetViewPresenter
    {
        void OpenClose(bool open);
        ITaskItemViewPresenter GetTaskItemView();
        void ClearTaskItemViews();
        void SetDailiesResetTime(string time);
        IObservable<Unit> OnCloseButtonClicked();
    }

    public interface ITaskItemViewPresenter
    {
        void SetDescription(string text);
        void SetProgress(float progress);
        void SetProgressText(string progressText);
        void SetRewards(RewardInfo[] reward);
        void SetClaimButtonEnabled(bool interactable);
        void SetToDone();
        IObservable<Unit> OnClaimButtonClicked();
    }

    public interface ITasksWidgetRepository
    {
        IPlayerTaskModel[] GetDailies();
    }

    public interface IPlayerTaskModel
    {
        Quests.RewardInfo[] ClaimAward();
        int GetProgressTarget();
        Quests.RewardInfo[] GetRewardsInfo();
        bool IsRewardClaimed();
        IObservable<bool> OnCompleted();
        IObservable<string> OnDescriptionChange();
        IObservable<int> OnProgress();
    }
}

/*
 * Wires the player tasks window. An IsOpen flag registered with the window service opens and
 * closes the view, and a throttled countdown shows when dailies refresh. The daily list is rebuilt
 * from the repository on level change, on the daily reset event and after each claim. Each rebuild
 * clears the item views and binds a fresh view per daily to its description, progress, completion
 * and claim streams, with those subscriptions tied to that item view.
 */
using DialogBox;

namespace TasksWidget
{
    using MVC;
    using UniRx;
    using Quests;
    using System;

    public class TasksWidgetController
    {
        private readonly ITasksWidgetViewPresenter _viewPresenter;
        private readonly ITasksWidgetRepository _repository;

        public TasksWidgetController(ITasksWidgetViewPresenter viewPresenter, ITasksWidgetRepository repository)
        {
            _viewPresenter = viewPresenter;
            _repository = repository;
            var playerTasks = ServiceLocator.Instance.GetService<IPlayerTasksService>();
            IsOpen = new ReactiveProperty<bool>(false);
            IsOpen.Subscribe((open) => _viewPresenter.OpenClose(open)).AddTo(_viewPresenter);
            IWindowService windowService = ServiceLocator.Instance.GetService<IWindowService>();
            // The window service gets the same property, so setting its value there opens or
            // closes this window too.
            windowService.Register(WindowType.PlayerTasks, IsOpen);

            _viewPresenter.OnCloseButtonClicked().Subscribe((_) => IsOpen.Value = false).AddTo(_viewPresenter);
            ILevelXPService xpService = ServiceLocator.Instance.GetService<ILevelXPService>();
            xpService.Level.Subscribe((_) => ResetDailies()).AddTo(_viewPresenter);
            // At most one update per second reaches the label; a countdown of zero or less clears
            // it.
            playerTasks.DailyTasksResetCountdown.ThrottleFirst(TimeSpan.FromSeconds(1)).Subscribe((countdown) =>
            {
                if (countdown <= 0)
                {
                    _viewPresenter.SetDailiesResetTime(string.Empty);
                    return;
                }

                string time = "Refresh in " + TimeUtil.TimeToString((float) countdown);
                _viewPresenter.SetDailiesResetTime(time);
            }).AddTo(_viewPresenter);
            playerTasks.OnDailyTasksReset().Subscribe((_) => ResetDailies()).AddTo(_viewPresenter);
        }

        private void ResetDailies()
        {
            _viewPresenter.ClearTaskItemViews();
            var dailies = _repository.GetDailies();
            foreach (IPlayerTaskModel daily in dailies)
            {
                var itemViewPresenter = _viewPresenter.GetTaskItemView();
                // Read once per rebuild, so fractions use the target as it was when bound; with
                // target 5, progress 3 shows 0.6 and "3/5".
                int target = daily.GetProgressTarget();
                daily.OnDescriptionChange().Subscribe((description) => itemViewPresenter.SetDescription(description)).AddTo(itemViewPresenter);
                daily.OnProgress().Subscribe((progress) =>
                {
                    itemViewPresenter.SetProgress((float) progress / target);
                    itemViewPresenter.SetProgressText(progress + "/" + target);
                })
                    .AddTo(itemViewPresenter);
                itemViewPresenter.SetRewards(daily.GetRewardsInfo());
                daily.OnCompleted().Subscribe((completed) =>
                {
                    // Claimed rows stay disabled even when a completion value arrives.
                    if (daily.IsRewardClaimed())
                    {
                        return;
                    }
                    itemViewPresenter.SetClaimButtonEnabled(completed);
                })
                    .AddTo(itemViewPresenter);
                // The completion callback skips claimed rows, so their button is disabled here
                // explicitly before the row is marked done.
                if (daily.IsRewardClaimed())
                {
                    itemViewPresenter.SetClaimButtonEnabled(false);
                    itemViewPresenter.SetToDone();
                }

                itemViewPresenter.OnClaimButtonClicked().Subscribe((_) =>
                {
                    var dialogBoxController = ServiceLocator.Instance.GetService<IDialogBoxController>();
                    var reward = daily.ClaimAward();
                    dialogBoxController.ShowRewardDialogBox(string.Empty, reward);
                    // Rebuilds every row so the claimed one takes its done state from
                    // IsRewardClaimed.
                    ResetDailies();
                }).AddTo(itemViewPresenter);
            }
        }

        private ReactiveProperty<bool> IsOpen {get;set;}

    }
}

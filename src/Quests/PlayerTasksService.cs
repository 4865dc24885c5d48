/*
 * Tracks daily player tasks. Their completions and reward claims live in a persisted state object,
 * and the whole set resets after a configured number of minutes. Init must run before LateInit,
 * which makes UpdateDailies run on every unscaled tick and every level change. Once the level
 * reaches the unlock level, UpdateDailies refreshes the countdown and then either resets the
 * dailies or subscribes to each task's check a single time. Completions, claims and resets reach
 * observers through subjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cloud;
using UniRx;

namespace Quests {
    public class PlayerTasksService : IPlayerTasksService {
        public class TasksServiceState {
            public DateTime LastReset;
            public List<string> CompletedTasks = new List<string>();
            public List<string> ClaimedRewards = new List<string>();
        }

        readonly Subject<string> _onTaskCompleted = new Subject<string>();
        readonly Subject<string> _onTaskRewardClaimed = new Subject<string>();
        readonly Subject<Unit> _onDailyTasksReset = new Subject<Unit>();
        readonly CompositeDisposable _disposables = new CompositeDisposable();
        readonly CompositeDisposable _taskDisposables = new CompositeDisposable();
        QuestsSettings _settings;
        TasksServiceState _state;
        ILevelXPService _levelService;
        /// <summary>
        /// Set by the first SubscribeTasks and never cleared, so later subscriptions only happen
        /// through a reset.
        /// </summary>
        bool _tasksSubscribed;

        public ReactiveProperty<double> DailyTasksResetCountdown { get; private set; }

        public void Init() {
            _settings = ServiceLocator.Instance.GetService<ISettingsService>().Load<QuestsSettings>();
            _state = ServiceLocator.Instance.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame.TasksState;
            _levelService = ServiceLocator.Instance.GetService<ILevelXPService>();
            DailyTasksResetCountdown = new ReactiveProperty<double>(0);
        }

        public void LateInit() {
            _levelService.Level.Subscribe(_ => UpdateDailies()).AddTo(_disposables);
            ServiceLocator.Instance.GetService<ITimeService>().RegisterForTick(this, TimeGroup.Unscaled);
        }

        public void Destroy() {
            ServiceLocator.Instance.GetService<ITimeService>().UnregisterFromTick(this, TimeGroup.Unscaled);
            // Both composites are disposed, so all level and task subscriptions end here.
            _disposables.Dispose();
            _taskDisposables.Dispose();
        }

        public void Tick(float deltaTime) {
            UpdateDailies();
        }

        void UpdateDailies() {
            if(!AreDailiesAvailable()) {
                return;
            }

            // Gives the seconds left until LastReset plus DailyMinutesReset, measured in local
            // time. For example, a reset at 10:00 with 1440 minutes leaves 3600 at 09:00 the next
            // day. If LastReset still holds DateTime's default value, the result is negative and
            // the first available update resets.
            DailyTasksResetCountdown.Value = (_state.LastReset.AddMinutes(_settings.DailyMinutesReset) - DateTime.Now).TotalSeconds;
            if(DailyTasksResetCountdown.Value <= 0) {
                ResetDailies();
            } else if(!_tasksSubscribed) {
                SubscribeTasks();
            }
        }

        /// <summary>
        /// Clears both lists and each task's quest state, disposes any check that can be disposed,
        /// then subscribes again so the current checks are observed. The countdown is set to the
        /// full period before observers hear of the reset.
        /// </summary>
        void ResetDailies() {
            _state.LastReset = DateTime.Now;
            _state.CompletedTasks.Clear();
            _state.ClaimedRewards.Clear();
            var questService = ServiceLocator.Instance.GetService<IQuestService>();
            var analytics = ServiceLocator.Instance.GetService<IAnalyticsService>();
            foreach(var task in GetDailyTasks()) {
                questService.ClearQuestState(task.ID);
                var disposableCheck = task.Check as IDisposable;
                if(disposableCheck != null) {
                    disposableCheck.Dispose();
                }
                analytics.TrackPlayerTaskStart(task.ID);
            }
            SubscribeTasks();
            DailyTasksResetCountdown.Value = _settings.DailyMinutesReset * 60;
            _onDailyTasksReset.OnNext(Unit.Default);
        }

        void SubscribeTasks() {
            _tasksSubscribed = true;
            // Clear disposes the earlier task subscriptions but keeps the composite usable, so
            // every reset can add to it again.
            _taskDisposables.Clear();
            foreach(var task in GetDailyTasks()) {
                var id = task.ID;
                // Only true values pass the filter, and CompleteTask ignores repeats.
                task.Check.OnCheckChanged(id)
                    .Where(completed => completed)
                    .Subscribe(_ => CompleteTask(id))
                    .AddTo(_taskDisposables);
            }
        }

        void CompleteTask(string id) {
            // A check that fires true twice still records, tracks and announces the task once.
            if(IsTaskCompleted(id)) {
                return;
            }
            _state.CompletedTasks.Add(id);
            ServiceLocator.Instance.GetService<IAnalyticsService>().TrackPlayerTaskComplete(id);
            _onTaskCompleted.OnNext(id);
        }

        public bool AreDailiesAvailable() {
            return _levelService.Level.Value >= _settings.DailyLevelUnlocked;
        }

        public PlayerTask[] GetDailyTasks() {
            return _settings.DailyTasks;
        }

        public IObservable<string> OnTaskCompleted() {
            return _onTaskCompleted;
        }

        public bool IsTaskCompleted(string id) {
            return _state.CompletedTasks.Contains(id);
        }

        public IObservable<string> OnTaskRewardClaimed() {
            return _onTaskRewardClaimed;
        }

        /// <summary>
        /// Nothing checks for duplicates here: claiming twice adds the ID twice and notifies twice.
        /// </summary>
        public void ClaimRewardFor(string id) {
            _state.ClaimedRewards.Add(id);
            _onTaskRewardClaimed.OnNext(id);
        }

        public bool IsRewardClaimedFor(string id) {
            return _state.ClaimedRewards.Contains(id);
        }

        public IObservable<Unit> OnDailyTasksReset() {
            return _onDailyTasksReset;
        }
    }
}

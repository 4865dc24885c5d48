/*
 * Starts and completes quests from the quest settings, driven by observable start and completion
 * checks, and keeps each quest's status and custom state in the save game. Init loads the settings
 * and the saved state. LateInit is skipped when the build settings turn quests off; otherwise it
 * watches each incomplete quest's start check and starts the quest on the first true value.
 * Starting runs the start actions and watches the completion check, whose first true value runs
 * the complete actions and marks the GUID completed. All subscriptions go into one
 * CompositeDisposable that Destroy disposes.
 */
using System.Collections.Generic;
using System.Linq;
using Cloud;
using UniRx;
using UnityEngine;

namespace Quests {
    public class QuestService : IQuestService {
        public class QuestServiceState {
            public ReactiveDictionary<string, bool> QuestsStatus = new ReactiveDictionary<string, bool>();
            public Dictionary<string, object> QuestStates = new Dictionary<string, object>();
        }

        readonly CompositeDisposable _disposables = new CompositeDisposable();
        QuestsSettings _settings;
        BuildSettings _buildSettings;

        public QuestServiceState State { get; private set; }

        public void Init() {
            var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
            _settings = settingsService.Load<QuestsSettings>();
            _buildSettings = settingsService.Load<BuildSettings>();
            State = ServiceLocator.Instance.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame.QuestsState;
        }

        public void LateInit() {
            if(!_buildSettings.Quests) {
                return;
            }

            foreach(var quest in _settings.Quests.Where(q => !IsQuestCompleted(q.GUID))) {
                // Copied for the closures. A quest without a StartCheck gets
                // Observable.Return(true), which emits on subscribe, so that quest starts during
                // LateInit itself.
                var q = quest;
                (q.StartCheck == null ? Observable.Return(true) : q.StartCheck.OnCheckChanged(q.GUID))
                    .Where(start => start)
                    .Take(1)
                    .Subscribe(_ => StartQuest(q))
                    .AddTo(_disposables);
            }
        }

        public void Destroy() {
            _disposables.Dispose();
        }

        void StartQuest(Quest quest) {
            Debug.Log("Quest started: " + quest.Name);
            quest.StartActions.ForEach(a => a.Execute(quest));
            quest.CompleteCheck.OnCheckChanged(quest.GUID)
                .Where(completed => completed)
                .Take(1)
                .Subscribe(_ => CompleteQuest(quest))
                .AddTo(_disposables);
        }

        void CompleteQuest(Quest quest) {
            Debug.Log("Quest completed: " + quest.Name);
            quest.CompleteActions.ForEach(a => a.Execute(quest));
            // Only completion is saved, so a quest that was started but not completed waits on its
            // start check again at the next LateInit.
            State.QuestsStatus[quest.GUID] = true;
        }

        public bool IsQuestCompleted(string questId) {
            bool completed;
            // A GUID with no entry counts as not completed.
            return State.QuestsStatus.TryGetValue(questId, out completed) && completed;
        }

        public T GetQuestState<T>(string id) where T : class, new() {
            object state;
            // For example, id q1 and type Foo.Bar give the key q1:Foo.Bar; missing state is
            // created and stored so later calls return the same object.
            string key = id + ":" + typeof(T).FullName;
            if(!State.QuestStates.TryGetValue(key, out state)) {
                state = new T();
                State.QuestStates[key] = state;
            }
            return (T)state;
        }

        public void ClearQuestState(string id) {
            // Removes the state of every type for this id, and the colon keeps q1 from matching
            // q10. ToList copies the keys because entries are removed inside the loop.
            foreach(var key in State.QuestStates.Keys.Where(k => k.StartsWith(id + ":")).ToList()) {
                State.QuestStates.Remove(key);
            }
        }
    }
}

/*
 * Daily quest check that picks one random gym equipment name and counts uses of equipment with
 * that name, completing once the count reaches a target that shrinks with player level.
 * OnCheckChanged must run first: it loads the quest state and creates the subject and disposables
 * that OnProgress, OnDescriptionChange and Dispose rely on. The accumulator drives both the
 * progress stream and the completion stream. Subscriptions to equipment views are rebuilt whenever
 * the gym's entity count changes.
 */
using System;
using UniRx;
using System.Linq;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName="Quests/Check/DailyCheckRandomEquipmentUse")]
    class DailyCheckRandomEquipmentUse : QuestCheck, IProgressCheck, IDisposable {
        class State {
            public string EquipmentName;
            public ReactiveProperty<int> EquipmentUsedAccumulator;
            public int Target;

            public State() {
                this.EquipmentUsedAccumulator = new ReactiveProperty<int>(0);
            }
        }
        State _state;

        // configs
        [SerializeField] int BaseTarget = 15;
        [SerializeField] int GymLevelDivisor = 20;

        // single output subject
        Subject<int> _onProgress;

        // disposables
        CompositeDisposable _lifecycleDisposable;
        CompositeDisposable _equipmentDisposable;

        public override IObservable<bool> OnCheckChanged(string id) {
            _state = ServiceLocator.Instance.GetService<QuestService>().GetQuestState<State>(id);
            _onProgress = new Subject<int>();
            _lifecycleDisposable = new CompositeDisposable();
            _equipmentDisposable = new CompositeDisposable();

            SelectGymEquipment();
            // Passing true emits the current count immediately, so use subscriptions are set up
            // now and again after each change to the entity collection.
            ServiceLocator.Instance.GetService<IGymService>().AllEntities.ObserveCountChanged(true)
                .Subscribe(_ => SubscribeToEquipmentUse())
                .AddTo(_lifecycleDisposable);
            _state.EquipmentUsedAccumulator
                .Subscribe(_onProgress.OnNext)
                .AddTo(_lifecycleDisposable);

            // Each accumulator change re-evaluates completion against the stored target.
            return _state.EquipmentUsedAccumulator.Select(used => used >= GetTargetProgress());
        }

        public void Dispose() {
            // Dispose can run before OnCheckChanged, when both composites are still null.
            if(_lifecycleDisposable != null) {
                _lifecycleDisposable.Dispose();
                _equipmentDisposable.Dispose();
            }
        }

        public IObservable<string> OnDescriptionChange(string description) {
            return
                OnProgress()
                .Select(progress => FormatDescription(description, progress))
                .StartWith(FormatDescription(description, _state.EquipmentUsedAccumulator.Value));
        }

        public IObservable<int> OnProgress() {
            // The subject only carries changes made after subscribers attach, so the current count
            // is prepended.
            return _onProgress.StartWith(_state.EquipmentUsedAccumulator.Value);
        }

        void SubscribeToEquipmentUse() {
            var gymService = ServiceLocator.Instance.GetService<IGymService>();

            // Clearing disposes the previous per-view subscriptions, so a view that is still
            // present is not counted twice after a rebuild.
            _equipmentDisposable.Clear();
            gymService.AllEquipmentViews
                .Where(e => e.Equipment.Name == _state.EquipmentName)
                .ForEach(e => {
                    e.OnUsed()
                    .Subscribe(_ => _state.EquipmentUsedAccumulator.Value += 1)
                    .AddTo(_equipmentDisposable);
                });
        }

        string FormatDescription(string description, int progress) {
            // Shown progress is capped at the target: with 17 uses and a target of 13, the text
            // shows 13 of 13.
            if(progress > GetTargetProgress()) {
                progress = GetTargetProgress();
            }
            // Placeholders are {0} equipment name, {1} progress and {2} target.
            return string.Format(
                description,
                _state.EquipmentName,
                progress,
                GetTargetProgress()
            );
        }

        void SelectGymEquipment() {
            var gymService = ServiceLocator.Instance.GetService<IGymService>();

            // Selection happens only while no name is stored, so an existing state keeps its
            // equipment and target.
            if(string.IsNullOrEmpty(_state.EquipmentName)) {
                var levelService = ServiceLocator.Instance.GetService<ILevelXPService>();

                var equipment = gymService.AllEquipmentViews.ToArray().xGetRandomItem();
                _state.EquipmentName = equipment.Equipment.Name;
                // Integer division: with level 45 and the defaults, 15 - 45 / 20 = 15 - 2 = 13.
                _state.Target = BaseTarget - (levelService.Level.Value / GymLevelDivisor);
            }
        }

        public int GetTargetProgress() {
            return _state.Target;
        }
    }
}

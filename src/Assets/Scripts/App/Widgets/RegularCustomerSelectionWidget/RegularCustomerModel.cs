/*
 * Adapts one regular customer for the selection widget, exposing name, portrait, stats and injury
 * streams and a list of command entries for the queue. The list is rebuilt when the customer's
 * command count changes or when equipment use starts or stops, and each rebuild fires
 * OnCommandsChanged so the view rereads Commands. Constructor subscriptions last until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class RegularCustomerModel : IRegularCustomerModel
    {
        private readonly RegularCustomer _regularCustomer;
        private readonly CompositeDisposable _disposables;
        private readonly Subject<Unit> _commandsListChangedSubject;
        private readonly EntitySelection.IEntitySelectionService _selectionService;
        private readonly IPhotoStudioService _photoStudio;
        /// <summary>
        /// Last seen equipment-use state, so the model reacts only when the countdown crosses zero
        /// and not on every tick.
        /// </summary>
        private bool _isUsingEquipment;

        public RegularCustomerModel(RegularCustomer regularCustomer)
        {
            _regularCustomer = regularCustomer;
            _disposables = new CompositeDisposable();
            _commandsListChangedSubject = new Subject<Unit>();
            _selectionService = Singleton<ServiceLocator>.Instance.GetService<EntitySelection.IEntitySelectionService>();
            _photoStudio = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();

            UpdateList();
            regularCustomer.Commands.ObserveCountChanged().Subscribe(_ => UpdateList()).AddTo(_disposables);
            // A tick passes only when countdown >= 0 differs from the stored flag; for example,
            // -1, 10, 9, -1 rebuilds the list at 10 and at the last -1 only.
            regularCustomer.StateEquipmentUse.UsageCountdown
                .Where(countdown => countdown >= 0 != _isUsingEquipment)
                .Subscribe(countdown =>
                {
                    _isUsingEquipment = countdown >= 0;
                    UpdateList();
                }).AddTo(_disposables);
        }

        public RegularCustomer RegularCustomer
        {
            get { return _regularCustomer; }
        }

        public string Name
        {
            get { return _regularCustomer.Name; }
        }

        public IObservable<Sprite> Portrait
        {
            // Each read asks the photo service for a portrait stream built from the customer's
            // visual data, sex and name.
            get { return _photoStudio.GetSpriteFor(_regularCustomer.State.CharacterVisualData, _regularCustomer.CustomerSex, Name); }
        }

        public IObservable<RegularStats> Stats
        {
            get
            {
                // Emits the current stats at once, then re-emits the same stats object on each
                // change.
                return _regularCustomer.Stats.OnChanged.Select((_) => _regularCustomer.Stats)
                    .StartWith(_regularCustomer.Stats);
            }
        }

        public ReactiveProperty<bool> Injury
        {
            get { return _regularCustomer.State.Injury.Injury; }
        }

        public IObservable<float> InjuryCountdown
        {
            get { return _regularCustomer.State.Injury.RecoveryTime; }
        }

        public IObservable<bool> IsInRecoveryState
        {
            get { return _regularCustomer.State.Injury.IsInRecoveryState; }
        }

        public List<ICustomerCommandModel> Commands { get; private set; }

        public IObservable<Unit> OnCommandsChanged
        {
            // Each subscriber gets one immediate signal, so it can read Commands without waiting
            // for a change.
            get { return _commandsListChangedSubject.StartWith(Unit.Default); }
        }

        public void Deselect()
        {
            _selectionService.SelectedRegularCustomer = null;
        }

        /// <summary>
        /// The equipment entry, inserted at index 0, has no executor command, so cancelling it does
        /// nothing; other entries cancel their wrapped command.
        /// </summary>
        public void CancelCommand(int commandIndex)
        {
            var command = Commands[commandIndex];
            if (command is CurrentlyUsedEquipmentCommandModel)
            {
                return;
            }
            _regularCustomer.RegularCommandExecutor.CancelCommand(((CustomerCommandModel)command).Command);
        }

        public void SpeedUpInjury()
        {
            _regularCustomer.State.Injury.SpeedUp = true;
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        private void UpdateList()
        {
            var list = _regularCustomer.Commands.Select((cmd) =>
            {
                return new CustomerCommandModel(cmd, _regularCustomer) as ICustomerCommandModel;
            }).ToList();

            // The equipment entry is added only while a countdown is running (>= 0) and the
            // executor has no current command, so an ongoing use that no command drives still gets
            // a slot.
            if (_regularCustomer.StateEquipmentUse.UsageCountdown.Value >= 0 && _regularCustomer.RegularCommandExecutor.CommandBeingExecuted == null)
            {
                list.Insert(0, new CurrentlyUsedEquipmentCommandModel(_regularCustomer));
            }
            Commands = list;
            _commandsListChangedSubject.OnNext(Unit.Default);
        }
    }
}

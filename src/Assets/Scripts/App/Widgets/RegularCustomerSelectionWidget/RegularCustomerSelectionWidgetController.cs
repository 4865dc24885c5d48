/*
 * Drives a panel for one selected regular customer. Setting SelectedRegular rebinds the presenters
 * to that model's portrait, name, stats, injury state and command queue, and setting it to null
 * closes the panel and queue. Each per-model subscription goes into _disposables, which is cleared
 * at the start of every selection so the previous model's bindings stop. An injury speed-up goes
 * through a confirmation popup and then a gem purchase, whose callback applies the speed-up and
 * records analytics.
 */
using System;
using UniRx;
using UnityEngine;
using XPLevelWidget;

namespace RegularCustomerSelectionWidget
{
    public class RegularCustomerSelectionWidgetController : IRegularCustomerSelectionWidgetController, IService
    {
        /// <summary>
        /// Incremented on each non-null selection. Queue timer callbacks compare their captured
        /// value with it and drop updates once a newer selection has happened.
        /// </summary>
        private int _subscriptionCounter;
        private readonly IRegularCustomerSelectionWidgetViewPresenter _regularCustomerSelectionWidgetViewPresenter;
        private readonly IInfoPanelViewPresenter _infoPanelViewPresenter;
        private readonly IBaseInfoViewPresenter _baseInfoPresenter;
        private readonly IQueueViewPresenter _queueViewPresenter;
        private readonly IXPLevelWidgetController _xpLevelWidgetController;
        private readonly IAnalyticsService _analytics;
        private readonly CustomerSettings _customerSettings;
        private readonly CompositeDisposable _disposables;
        private IConfirmationDialogBoxController _confirmationDialogBoxController;

        public RegularCustomerSelectionWidgetController(
            IRegularCustomerSelectionWidgetViewPresenter regularCustomerSelectionWidgetViewPresenter,
            IInfoPanelViewPresenter infoPanelViewPresenter,
            IBaseInfoViewPresenter baseInfoPresenter,
            IQueueViewPresenter queueViewPresenter,
            IXPLevelWidgetController xpLevelWidgetController
            )
        {
            // Created before the subscription below. A UniRx ReactiveProperty emits its current
            // value on subscribe, so SelectRegular(null) runs once during construction and closes
            // the widget and queue.
            SelectedRegular = new ReactiveProperty<IRegularCustomerModel>();
            _regularCustomerSelectionWidgetViewPresenter = regularCustomerSelectionWidgetViewPresenter;
            _infoPanelViewPresenter = infoPanelViewPresenter;
            _baseInfoPresenter = baseInfoPresenter;
            _queueViewPresenter = queueViewPresenter;
            _xpLevelWidgetController = xpLevelWidgetController;

            // Looked up from the locator at construction, so these services must be registered
            // before this controller is built.
            _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            _customerSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CustomerSettings>();

            _disposables = new CompositeDisposable();

            regularCustomerSelectionWidgetViewPresenter.Close();
            // This subscription is tied to the view presenter rather than _disposables, so
            // clearing on reselection never removes it. The panel is closed again each time the
            // view raises its awake event.
            regularCustomerSelectionWidgetViewPresenter.OnAwake().Subscribe((_) =>
            {
                regularCustomerSelectionWidgetViewPresenter.Close();
            }).AddTo(regularCustomerSelectionWidgetViewPresenter);

            SelectedRegular.Subscribe((model) =>
            {
                SelectRegular(model);
            }).AddTo(regularCustomerSelectionWidgetViewPresenter);
        }

        /// <summary>
        /// Resolved lazily on the first speed-up press rather than in the constructor.
        /// </summary>
        private IConfirmationDialogBoxController ConfirmationDialogBoxController
        {
            get
            {
                if (_confirmationDialogBoxController == null)
                {
                    _confirmationDialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>();
                }

                return _confirmationDialogBoxController;
            }
        }

        public ReactiveProperty<IRegularCustomerModel> SelectedRegular { get; private set; }

        private void SelectRegular(IRegularCustomerModel regularCustomerModel)
        {
            // Drops every binding made for the previous model, including queue timers and the
            // awake and close hooks below.
            _disposables.Clear();

            if (regularCustomerModel == null)
            {
                _regularCustomerSelectionWidgetViewPresenter.Close();
                _queueViewPresenter.Close();
                return;
            }

            _regularCustomerSelectionWidgetViewPresenter.Open();

            regularCustomerModel.Portrait.Subscribe((sprite) =>
            {
                _baseInfoPresenter.SetPortrait(sprite);
                _xpLevelWidgetController.SetPortrait(sprite);
            }).AddTo(_disposables);

            _baseInfoPresenter.SetName(regularCustomerModel.Name);
            // Closing the panel deselects the model rather than closing the view directly.
            _baseInfoPresenter.OnCloseButtonClicked.Subscribe((_) => regularCustomerModel.Deselect()).AddTo(_disposables);

            regularCustomerModel.Stats.Subscribe((stats) =>
            {
                _infoPanelViewPresenter.SetBeauty(stats.Beauty.ToString());
                _infoPanelViewPresenter.SetStrength(stats.Strength.ToString());
                _infoPanelViewPresenter.SetSpeed(stats.Speed.ToString());

                // Each bar's progress is current XP divided by the level target, for example 30
                // strength XP against a target of 120 gives 0.25.
                var targetXP = stats.GetLevelTarget(StatName.Strength);
                var currentXP = stats.StrengthXP;
                var progress = (float)currentXP / targetXP;
                _infoPanelViewPresenter.SetStrengthProgress(currentXP, progress);

                targetXP = stats.GetLevelTarget(StatName.Speed);
                currentXP = stats.SpeedXP;
                progress = (float)currentXP / targetXP;
                _infoPanelViewPresenter.SetSpeedProgress(currentXP, progress);

                targetXP = stats.GetLevelTarget(StatName.Beauty);
                currentXP = stats.BeautyXP;
                progress = (float)currentXP / targetXP;
                _infoPanelViewPresenter.SetBeautyProgress(currentXP, progress);
            }).AddTo(_disposables);

            regularCustomerModel.Injury.Subscribe((injury) =>
            {
                // Reads Injury.Value rather than the emitted argument. The time text is cleared
                // here and filled in by the countdown subscription.
                if (!regularCustomerModel.Injury.Value)
                {
                    _infoPanelViewPresenter.HideInjury();
                }
                else
                {
                    _infoPanelViewPresenter.SetInjury("Injured");
                    _infoPanelViewPresenter.SetInjuryTime(string.Empty);
                }
            }).AddTo(_disposables);

            regularCustomerModel.IsInRecoveryState.Subscribe((inRecovery) =>
            {
                _infoPanelViewPresenter.SetSpeedUpButtonVisible(inRecovery);
            }).AddTo(_disposables);

            _infoPanelViewPresenter.OnInjurySpeedUpButtonPressed().Subscribe((_) =>
            {
                // The cost is read at press time from settings loaded at construction, and the
                // same value is shown in the prompt and charged.
                var speedUpCost = _customerSettings.RegularInjurySpeedUpGemCost;
                ConfirmationDialogBoxController.ShowPopup(
                    "Speedup Injury Recovery",
                    string.Format("Do you want to speed up injury recovery for {0} Gems?", speedUpCost),
                    () =>
                    {
                        // Handed to the purchase service, so the speed-up and analytics run only
                        // if the purchase invokes this callback.
                        var onConfirm = new Action(() =>
                        {
                            regularCustomerModel.SpeedUpInjury();
                            _analytics.TrackRegularInjurySpeedup();
                        });

                        Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().Purchase(
                            PurchaseType.Gems,
                            speedUpCost,
                            onConfirm,
                            "injuryQuickRecovery",
                            "other",
                            "regularSelect"
                        );
                    }
                );
            }).AddTo(_disposables);

            regularCustomerModel.InjuryCountdown.Subscribe((injuryCountdown) =>
            {
                // Shows a blank time when the model is not injured or the countdown has gone
                // negative.
                if (!regularCustomerModel.Injury.Value || injuryCountdown < 0)
                {
                    _infoPanelViewPresenter.SetInjuryTime(string.Empty);
                }
                else
                {
                    // For example, a countdown of 125 gives 2 minutes and 5 seconds, formatted as
                    // "02:05".
                    var minutes = Mathf.FloorToInt(injuryCountdown / 60);
                    var seconds = Mathf.FloorToInt(injuryCountdown % 60);
                    _infoPanelViewPresenter.SetInjuryTime(string.Format("{0:00}:{1:00}", minutes, seconds));
                }
            }).AddTo(_disposables);

            this._subscriptionCounter++;
            // Captured by the timer callbacks as this selection's number.
            int subscriptionNumber = _subscriptionCounter;
            // Nested in _disposables, so it is cleared either on each command change or when a new
            // model is selected.
            var queueDisposables = new CompositeDisposable().AddTo(_disposables);
            Action<IRegularCustomerModel, IQueueViewPresenter> subscribe = delegate (IRegularCustomerModel model, IQueueViewPresenter queueViewPresenter)
            {
                model.OnCommandsChanged.Subscribe((_) =>
                {
                    // Removes the previous timers and cancel-button bindings before the slots are
                    // rebound to the new command list.
                    queueDisposables.Clear();
                    // Binds only as many slots as both the command list and the queue view allow,
                    // so commands beyond the slot count are not shown.
                    for (int i = 0; i < model.Commands.Count && i < queueViewPresenter.Count; i++)
                    {
                        var cmd = model.Commands[i];
                        var viewPresenter = queueViewPresenter.GetCommandViewPresenterAt(i);
                        RegularUtil.SetUseTimer(cmd.UseTime, (timeLeft) =>
                        {
                            // Ignores ticks from a timer that belongs to an earlier selection.
                            if (subscriptionNumber != _subscriptionCounter)
                            {
                                return;
                            }

                            viewPresenter.SetData(timeLeft, cmd.GetIcon());
                        }).AddTo(queueDisposables);

                        // Copies the loop index so each cancel button cancels its own slot rather
                        // than the final value of i.
                        var index = i;
                        viewPresenter.OnCancelCommandButtonClicked.Subscribe((_) =>
                        {
                            model.CancelCommand(index);
                        }).AddTo(queueDisposables);
                    }

                    // Blanks the slots left over, for example with 2 commands and 4 slots, slots 2
                    // and 3 are cleared.
                    for (int i = model.Commands.Count; i < queueViewPresenter.Count; i++)
                    {
                        queueViewPresenter.GetCommandViewPresenterAt(i).SetData(string.Empty);
                    }
                }).AddTo(_disposables);
            };

            // Only subscribes; the queue slots are filled when OnCommandsChanged emits.
            subscribe(regularCustomerModel, _queueViewPresenter);

            // While this model is selected, the queue opens and closes along with the widget
            // view's awake and close events.
            _regularCustomerSelectionWidgetViewPresenter.OnAwake().Subscribe((_) =>
            {
                _queueViewPresenter.Open();
            }).AddTo(_disposables);

            _regularCustomerSelectionWidgetViewPresenter.OnClose().Subscribe((_) =>
            {
                _queueViewPresenter.Close();
            }).AddTo(_disposables);
        }
    }
}

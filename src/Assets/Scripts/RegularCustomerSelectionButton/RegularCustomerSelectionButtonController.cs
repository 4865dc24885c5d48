/*
 * Drives the regular-customer drawer through an IsOpened flag registered with the window service:
 * the regular button toggles the flag, the flag opens or closes the drawer, and the buy button
 * opens the regular shop. Whenever the model reports a change in regulars, one slot view per
 * regular is reused or created and bound to that regular's name, portrait, injury state and click.
 * LateInit, called separately from construction, closes the drawer whenever a dialog box message
 * appears.
 */
using System;
using DialogBox;
using RegularShopWidget;
using UniRx;
using Unit = UniRx.Unit;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonController : IService, ILateInitializable
    {
        private readonly IRegularCustomerSelectionButtonViewPresenter _viewPresenter;

        public RegularCustomerSelectionButtonController(IRegularCustomerSelectionButtonViewPresenter viewPresenter, IModel model)
        {
            _viewPresenter = viewPresenter;
            IsOpened = new ReactiveProperty<bool>();

            var windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
            windowService.Register(WindowType.RegularSelectButton, IsOpened);
            // Subscribing to a ReactiveProperty emits its current value at once, so the drawer is
            // set to match the initial false state immediately.
            IsOpened.Subscribe(open => viewPresenter.OpenCloseDrawer(open)).AddTo(viewPresenter);

            viewPresenter.OnBuyRegularButtonClicked.Subscribe(_ => Singleton<ServiceLocator>.Instance.GetService<IRegularShopController>().IsOpened.Value = true).AddTo(viewPresenter);
            viewPresenter.OnRegularButtonClicked.Subscribe(_ => IsOpened.Value = !IsOpened.Value).AddTo(viewPresenter);

            // Holds only the bindings of the current slot set; clearing it on each rebuild stops
            // the previous regulars' portrait, injury and click subscriptions before slots are
            // reused.
            var compositeDisposable = new CompositeDisposable();
            model.OnRegularsChanged.Subscribe(_ =>
            {
                compositeDisposable.Clear();
                // Slots beyond the new count stay disabled; for example, going from 5 regulars to
                // 3 reuses slots 0 to 2 and leaves slots 3 and 4 hidden.
                viewPresenter.DisableAllRegularSlotViewPresenters();
                for (int i = 0; i < model.Regulars.Count; i++)
                {
                    var regularSlotViewPresenter = viewPresenter.GetOrInstantiateRegularSlotViewPresenterAt(i);
                    regularSlotViewPresenter.SetActive(true);
                    var regularModel = model.Regulars[i];
                    regularSlotViewPresenter.SetName(regularModel.Name);
                    regularModel.Portrait.Subscribe(portrait => regularSlotViewPresenter.SetPortrait(portrait)).AddTo(compositeDisposable);
                    regularModel.Injured.Subscribe(injured => regularSlotViewPresenter.SetInjured(injured)).AddTo(compositeDisposable);
                    regularSlotViewPresenter.OnRegularSlotClicked.Subscribe(__ => model.RegularSelected(regularModel)).AddTo(compositeDisposable);
                }
            }).AddTo(viewPresenter);
        }

        public ReactiveProperty<bool> IsOpened { get; private set; }

        public void LateInit()
        {
            var dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
            dialogBoxController.IsMessageShown.Subscribe(shown =>
            {
                // Closes the drawer only when a message is shown while it is open; hiding the
                // message does not reopen it.
                if (shown && IsOpened.Value) IsOpened.Value = false;
            }).AddTo(_viewPresenter);
        }

        public void UpdateViewPresenter()
        {
            _viewPresenter.UpdateBuyRegularButtonPosition();
        }
    }
}

/*
 * Runs the hard-currency shop window. Once the in-app purchase service reports it has initialized,
 * the model supplies the product list and each product fills a pooled item view, with its purchase
 * button wired to start an in-app purchase. The open state is a reactive flag registered with the
 * window service as the gem shop, and every change shows or hides the view. Subscriptions that
 * last as long as the controller are tied to the view presenter. Per-item button subscriptions
 * live in their own composite, which is cleared on each repopulation.
 */
using MVC;
using UniRx;

namespace HardCurrencyShop
{
    public class HardCurrencyShopController : IHardCurrencyShopController
    {
        private readonly IInAppPurchaseService _inAppPurchaseService;
        private readonly IPurchaseService _purchaseService;
        private readonly IWindowService _windowService;
        private IHardCurrencyShopViewPresenter _viewPresenter;
        /// <summary>
        /// Holds only the purchase-button subscriptions of the current item views, so they can be
        /// dropped without touching the controller's longer-lived subscriptions.
        /// </summary>
        private CompositeDisposable _disposables;
        public HardCurrencyShopController(IHardCurrencyShopViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _disposables = new CompositeDisposable();
            
            var model = new HardCurrencyShopModel();
            IsOpened = new ReactiveProperty<bool>();
            
            _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
            _purchaseService = Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>();
            _inAppPurchaseService = Singleton<ServiceLocator>.Instance.GetService<IInAppPurchaseService>();

            _inAppPurchaseService.HasInitialized
                .Subscribe(hasInitialized =>
                {
                    // False emissions are ignored, so items are filled only after initialization
                    // and again on any later true emission.
                    if (!hasInitialized)
                    {
                        return;
                    }

                    HardCurrencyItem[] hcItems = model.GetHCItems();
                    PopulateFromServer(hcItems);
                })
                .AddTo(_viewPresenter);
            
            _windowService
                .Register(WindowType.GemShop, IsOpened);
            
            IsOpened
                .Subscribe(open =>
                {
                    _viewPresenter.Open(open);
                    if (open)
                    {
                        // Opening the shop clears any purchase callback still set on the shared
                        // purchase service.
                        _purchaseService.ActionUponPurchase = null;
                    }
                })
                .AddTo(_viewPresenter);
            
            _viewPresenter
                .OnCloseButtonClicked()
                .Subscribe(_ => { IsOpened.Value = false; })
                .AddTo(_viewPresenter);
        }
        
        private void PopulateFromServer(HardCurrencyItem[] items)
        {
            // Pooled item views are reused, so without this each repopulation would stack another
            // purchase handler on the same button.
            _disposables.Clear();
            // Views beyond the new item count stay hidden, and GetItemAt reactivates only the ones
            // used below.
            _viewPresenter.DeactivateAllItems();
            for (int i = 0; i < items.Length; i++)
            {
                HardCurrencyItem item = items[i];
                IHardCurrencyItemViewPresenter itemViewPresenter = _viewPresenter.GetItemAt(i);
                itemViewPresenter.InitItem(item.Name, item.Icon, item.Cost,
                    CurrencyFormatter.CurrencyToString(item.HardCurrencyToGain), item.Description);
                // The bonus line is shown only for a positive bonus amount.
                if (item.BonusHardCurrency > 0)
                {
                    itemViewPresenter.ShowBonus(CurrencyFormatter.CurrencyToString(item.BonusHardCurrency));
                }

                itemViewPresenter.OnPurchaseButtonClicked
                    .Subscribe(_ => SendPurchaseToServer(item.ID))
                    .AddTo(_disposables);
            }
        }

        private void SendPurchaseToServer(Purchasable purchasable)
        {
            _inAppPurchaseService.Purchase(purchasable);
            // The window closes as soon as the purchase is started, without waiting for its
            // result.
            IsOpened.Value = false;
        }

        public ReactiveProperty<bool> IsOpened { get; set; }
    }
}

/*
 * Charges coins or gems for an item, runs the caller's action, and records the amounts spent with
 * the analytics service. Init must run before any other call, because it fills all five service
 * fields from the service locator. When the gem cost is positive, gems are used and the coin cost
 * is ignored. A gem shortfall opens the gem shop and stores a closure that checks the balance
 * again. A coin shortfall is handed to the gems popup service. PurchasePreStep uses the same
 * branching but spends nothing and tracks nothing.
 */
using System;
using UnityEngine;
using UniRx;
using CustomerBehaviourSystem;

public class PurchaseService : IPurchaseService, IService, IInitializable
{
    IGemsService _gemsService;
    ICoinsService _coinsService;
    IAnalyticsService _analytics;
    IWindowService _windowService;
    IGemsPopupService _gemsPopupService;

    public PurchaseService() { }

    public void Init()
    {
        _gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();
        _coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
        _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
        _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
        _gemsPopupService = Singleton<ServiceLocator>.Instance.GetService<IGemsPopupService>();
    }

    /// <summary>
    /// Holds the deferred purchase set by the most recent gem shortfall, and each shortfall
    /// overwrites the one before. This class only assigns it.
    /// </summary>
    public System.Action ActionUponPurchase { get; set; }
    
    public void PurchasePreStep(int coinsCost, int gemsCost, System.Action prePurchaseAction, string fromWindow)
    {
        if (gemsCost > 0)
        {
            if (gemsCost > _gemsService.Gems.Value)
            {
                _windowService.OpenSpecificWindow(WindowType.GemShop);
                // The closure reads the gem balance again when it runs, so if the balance is still
                // below gemsCost the action is silently dropped.
                ActionUponPurchase = () =>
                {
                    if (gemsCost > _gemsService.Gems.Value)
                        return;

                    prePurchaseAction();
                };
            }
            else
            {
                prePurchaseAction();
            }
        }
        else
        {
            if (coinsCost > _coinsService.Coins.Value)
            {
                _gemsPopupService.ShowPopup(coinsCost, fromWindow, prePurchaseAction);
            }
            else
            {
                prePurchaseAction();
            }
        }
    }

    public void Purchase(PurchaseType type, int cost, System.Action actionUponPurchase, string itemType, string itemGUID, string fromWindow = "-")
    {
        // Turns one currency into the two-cost overload. PurchaseType.Coins with cost 50 becomes
        // (50, 0). A type that is neither passes (0, 0), which takes the coin branch with a zero
        // cost.
        Purchase(type == PurchaseType.Coins ? cost : 0, type == PurchaseType.Gems ? cost : 0, actionUponPurchase, itemType, itemGUID, fromWindow);
    }

    public void Purchase(int coinsCost, int gemsCost, System.Action actionUponPurchase, string itemType, string itemGUID, string fromWindow = "-")
    {
        // TryToPay fills these through the closure below. The other paths pass literal amounts to
        // TrackSinks instead.
        int coinsSpent = 0, gemsSpent = 0;

        if (gemsCost > 0)
        {
            if (gemsCost > _gemsService.Gems.Value)
            {
                _windowService.OpenSpecificWindow(WindowType.GemShop);
                ActionUponPurchase = () =>
                {
                    if (gemsCost > _gemsService.Gems.Value)
                        return;

                    _gemsService.Spend(gemsCost);
                    actionUponPurchase();
                    TrackSinks(itemType, itemGUID, 0, gemsCost);
                };
            }
            else
            {
                _gemsService.Spend(gemsCost);
                actionUponPurchase();
                TrackSinks(itemType, itemGUID, 0, gemsCost);
            }
        }
        else
        {
            if (coinsCost > _coinsService.Coins.Value)
            {
                // Payment is left to the gems popup service, and its out values go to TrackSinks,
                // so one purchase may record both currencies.
                Action callback = () =>
                 {
                     if (_gemsPopupService.TryToPay(out coinsSpent, out gemsSpent))
                     {
                         actionUponPurchase();
                         TrackSinks(itemType, itemGUID, coinsSpent, gemsSpent);
                     }
                 };

                // The default "-" means there is no source window, so no popup is shown and
                // TryToPay is tried at once.
                if (fromWindow != "-")
                {
                    _gemsPopupService.ShowPopup(coinsCost, fromWindow, callback);
                }
                else
                {
                    callback();
                }
            }
            else
            {
                _coinsService.Spend(coinsCost);
                actionUponPurchase();
                TrackSinks(itemType, itemGUID, coinsCost, 0);
            }
        }
    }

    private void TrackSinks(string itemType, string itemGUID, int coinsSpent, int gemsSpent)
    {
        // Zero amounts are skipped. A coin purchase of 30 records only a coins sink and no gems
        // sink of 0.
        if (coinsSpent > 0)
        {
            _analytics.TrackCoinsSink(itemType, itemGUID, coinsSpent);
        }
        if (gemsSpent > 0)
        {
            _analytics.TrackGemsSink(itemType, itemGUID, gemsSpent);
        }
    }
}

/*
 * Offers to cover a coin shortfall with gems. ShowPopup records the coin cost and shows either an
 * offer or a not-enough-gems dialog that leads to the gem shop. TryToPay later consumes that
 * recorded cost once. Conversion uses the CoinsFor1Gem setting, and gem amounts are rounded up.
 */
using System;

public class GemsPopupService : IGemsPopupService, IInitializable
{
    private GemsPopupSettings _settings;
    private ICoinsService _coins;
    private IGemsService _gems;
    private IWindowService _windowService;
    private int _coinsCost;

    public void Init()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        _settings = locator.GetService<ISettingsService>().Load<GemsPopupSettings>();
        _coins = locator.GetService<ICoinsService>();
        _gems = locator.GetService<IGemsService>();
        _windowService = locator.GetService<IWindowService>();
    }

    public void ShowPopup(int coinsCost, string fromWindow, Action onAccepted)
    {
        var locator = Singleton<ServiceLocator>.Instance;
        var dialog = locator.GetService<IConfirmationDialogBoxController>();
        _coinsCost = coinsCost;
        // With a cost of 250, 120 coins owned and 100 coins per gem, 130 coins are missing and
        // that costs 2 gems.
        int missingCoins = (int) (coinsCost - _coins.Coins.Value);
        int gemsCost = CoinsToGems(missingCoins);

        locator.GetService<IAnalyticsService>().TrackGemPopup(fromWindow);

        if (gemsCost > _gems.Gems.Value)
            dialog.ShowPopup(_settings.TitleNotEnoughHC, string.Format(_settings.ContentsNotEnoughHC, gemsCost),
                () => _windowService.OpenSpecificWindow(WindowType.GemShop));
        else
            dialog.ShowPopup(_settings.Title,
                string.Format(_settings.Contents, CurrencyFormatter.CurrencyToString(missingCoins).TrimEnd(' '), gemsCost), onAccepted);
    }

    /// <summary>
    /// The stored cost is cleared before checking, so a second call without a new ShowPopup returns
    /// false. Otherwise it spends every coin up to the cost and covers the rest in gems. In the
    /// 250/120 example that spends 120 coins and 2 gems.
    /// </summary>
    public bool TryToPay(out int coinsSpent, out int gemsSpent)
    {
        int coinsCost = _coinsCost;
        _coinsCost = 0;
        coinsSpent = (int) Math.Min(_coins.Coins.Value, coinsCost);
        gemsSpent = CoinsToGems(coinsCost - coinsSpent);

        if (coinsCost <= 0 || gemsSpent > _gems.Gems.Value)
        {
            // The gem shop opens only when there was a real cost that the gems could not cover.
            if (coinsCost > 0)
                _windowService.OpenSpecificWindow(WindowType.GemShop);
            coinsSpent = gemsSpent = 0;
            return false;
        }

        _coins.Spend(coinsSpent);
        _gems.Spend(gemsSpent);
        return true;
    }

    public int GemsToCoins(int gems)
    {
        return gems * _settings.CoinsFor1Gem;
    }

    private int CoinsToGems(int coins)
    {
        // Rounds up, so any part of a gem costs a whole gem: 130 coins at 100 per gem gives 2.
        return (int) Math.Ceiling((double) coins / _settings.CoinsFor1Gem);
    }
}

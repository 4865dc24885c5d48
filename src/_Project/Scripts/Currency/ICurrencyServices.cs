/*
 * Service contracts for the three currencies and the gem popup. Coins are a long in a
 * ReactiveProperty, with a CoinsChanged event carrying a CoinsVerb and the amount. Gems and crowns
 * are ints.
 */
using System;
using UniRx;

public enum CoinsVerb
{
    Earn,
    Reward,
    Spend
}

public interface ICoinsService : IService
{
    ReactiveProperty<long> Coins { get; }
    event Action<CoinsVerb, long> CoinsChanged;
    int Add(CoinsVerb verb, long amount, bool notify);
    void Spend(int amount);
}

public interface IGemsService : IService
{
    ReactiveProperty<int> Gems { get; }
    void Add(int amount);
    void Spend(int amount);
}

public interface ICrownsService : IService
{
    ReactiveProperty<int> Crowns { get; }
}

public interface IGemsPopupService : IService
{
    void ShowPopup(int coinsCost, string fromWindow, Action onAccepted);
    bool TryToPay(out int coinsSpent, out int gemsSpent);
    int GemsToCoins(int gems);
}

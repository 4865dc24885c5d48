/*
 * Currency services that read and write the cloud save's reactive coin, gem and crown values. Each
 * service caches the player data from the cloud load/save service in Init. Their properties are
 * usable only after Init has run. Coins also raise CoinsChanged so listeners learn the verb and
 * the signed amount.
 */
using System;
using Cloud;
using UniRx;

public class CoinsService : ICoinsService, IInitializable
{
    private PlayerCloudData _state;

    public event Action<CoinsVerb, long> CoinsChanged;

    public ReactiveProperty<long> Coins
    {
        // Returns the save's reactive property itself, so subscribers see every change made
        // through this service.
        get { return _state.SaveGame.Coins; }
    }

    public void Init()
    {
        _state = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData();
    }

    /// <summary>
    /// The value changes even when notify is false. The amount comes back cast to int.
    /// </summary>
    public int Add(CoinsVerb verb, long amount, bool notify)
    {
        Coins.Value += amount;
        if (notify && CoinsChanged != null)
            CoinsChanged(verb, amount);
        return (int) amount;
    }

    /// <summary>
    /// Always raises CoinsChanged with the amount negated, for example Spend(50) reports -50.
    /// </summary>
    public void Spend(int amount)
    {
        Coins.Value -= amount;
        if (CoinsChanged != null)
            CoinsChanged(CoinsVerb.Spend, -amount);
    }
}

public class GemsService : IGemsService, IInitializable
{
    private PlayerCloudData _state;

    public ReactiveProperty<int> Gems
    {
        get { return _state.SaveGame.Gems; }
    }

    public void Init()
    {
        _state = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData();
    }

    public void Add(int amount)
    {
        Gems.Value += amount;
    }

    public void Spend(int amount)
    {
        Gems.Value -= amount;
    }
}

public class CrownsService : ICrownsService, IInitializable
{
    private PlayerCloudData _state;

    public ReactiveProperty<int> Crowns
    {
        get { return _state.SaveGame.Crowns; }
    }

    public void Init()
    {
        _state = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData();
    }
}

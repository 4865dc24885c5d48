/*
 * Tracks the one timed consumable the player has bought and clears it once its duration has
 * passed. Init gets the player's cloud data, the consumables from settings and the duration in
 * hours, then registers for scaled ticks; Destroy unregisters it. Purchase passes the costs and a
 * success callback to the purchase service, and only that callback records the chosen type and the
 * start time. Both values live in the save state reached through State, not in this object, and
 * Tick compares the stored start time with the wall clock on each tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class ConsumableTracker : IConsumableTracker, IInitializable, ITickable, IService
{
    /// <summary>
    /// Stored inside the save game; the constructor creates the reactive property so a fresh state
    /// holds the enum's default value rather than a null property.
    /// </summary>
    [Serializable]
    public class ConsumableTrackerState
    {
        public DateTime ConsumableStartTime;
        public ReactiveProperty<ConsumableType> ChosenConsumable;

        public ConsumableTrackerState()
        {
            ChosenConsumable = new ReactiveProperty<ConsumableType>();
        }
    }

    private ITimeService _timeService;
    private PlayerCloudData _cloudData;
    private Consumable[] _allConsumables;

    private TimeSpan _duration;

    #region IInitializable

    public void Init()
    {
        _cloudData = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
        _allConsumables = Singleton<ServiceLocator>.Instance
            .GetService<ISettingsService>()
            .GetAllEvolvables()
            .OfType<Consumable>()
            .ToArray();
        _timeService = Singleton<ServiceLocator>.Instance.GetService<ITimeService>();
        // Settings give the duration in hours: with 24, a purchase made at 10:00 expires on the
        // first tick after 10:00 the next day.
        _duration = TimeSpan.FromHours(Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ConsumablesSettings>().Duration);
        _timeService.RegisterForTick(this, TimeGroup.Scaled);
    }

    public void Destroy()
    {
        _timeService.UnregisterFromTick(this, TimeGroup.Scaled);
    }

    #endregion

    #region ITickable

    public void Tick(float deltaTime)
    {
        // Elapsed wall-clock time decides expiry, not scaled frame time; the scaled tick group
        // only decides when this check runs.
        if (ChosenConsumableType.Value != ConsumableType.None && DateTime.Now > ConsumableStartTime + _duration)
        {
            ExpirePurchase();
        }
    }

    #endregion

    #region Public fields

    /// <summary>
    /// While nothing is chosen, every consumable is offered; once one is active, only that one is
    /// returned until it expires.
    /// </summary>
    public IEnumerable<ManagerOfficePurchasable> AllPurchasableConsumables => ChosenConsumableType.Value == ConsumableType.None ? _allConsumables : new[] { GetChosenConsumable() };
    public IEnumerable<ManagerOfficePurchasable> GetAllConsumables => _allConsumables;

    public DateTime ConsumableStartTime => State.ConsumableStartTime;
    public ReactiveProperty<ConsumableType> ChosenConsumableType => State.ChosenConsumable;

    #endregion

    #region Private fields

    /// <summary>
    /// Read through on each access, so it always refers to the current SaveGame of the cloud data.
    /// </summary>
    private ConsumableTrackerState State => _cloudData.SaveGame.ConsumableTrackerState;

    #endregion

    #region Public methods

    public void Purchase<T>() where T : Consumable
    {
        T consumable = GetConsumable<T>();
        PurchasableEntityData entityData = consumable.GetPurchasable();

        // Runs only when the purchase service reports success; setting the type notifies its
        // subscribers before the start time below is written.
        Action purchaseSuccessfulCallback = () =>
        {
            ChosenConsumableType.Value = GetConsumableType<T>();
            State.ConsumableStartTime = DateTime.Now;
            Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>().UpdateShopHighlightStateOfSpecificItem(consumable.GetName(), DotHighlightState.PurchasedAndSeen);
        };

        Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().Purchase(entityData.CoinsCost, entityData.GemsCost, purchaseSuccessfulCallback, "managerBenefit", consumable.GetDisplayName(), "-");
    }

    public Consumable GetChosenConsumable()
    {
        return GetConsumableByType(ChosenConsumableType.Value);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Returns the first consumable whose runtime type is T or derives from T, or null when
    /// settings supplied none.
    /// </summary>
    private T GetConsumable<T>() where T : Consumable
    {
        for (int i = 0; i < _allConsumables.Length; i++)
        {
            if (typeof(T).IsAssignableFrom(_allConsumables[i].GetType()))
            {
                return _allConsumables[i] as T;
            }
        }

        return null;
    }

    /// <summary>
    /// None, or any value not listed here, gives null.
    /// </summary>
    private Consumable GetConsumableByType(ConsumableType consumableType)
    {
        switch (consumableType)
        {
            case ConsumableType.LowerPrices:
                return GetConsumable<LowerPrices>();
            case ConsumableType.Exclusivity:
                return GetConsumable<Exclusivity>();
            case ConsumableType.DrinksDiscount:
                return GetConsumable<DrinksDiscount>();
            case ConsumableType.FreeCarCharging:
                return GetConsumable<FreeCarCharging>();
            case ConsumableType.InternshipDays:
                return GetConsumable<InternshipDays>();
        }

        return null;
    }

    /// <summary>
    /// Matches the exact type only, so a subclass of a listed consumable maps to None.
    /// </summary>
    private ConsumableType GetConsumableType<T>() where T : Consumable
    {
        if (typeof(T) == typeof(LowerPrices))
        {
            return ConsumableType.LowerPrices;
        }
        
        if (typeof(T) == typeof(Exclusivity))
        {
            return ConsumableType.Exclusivity;
        }
        
        if (typeof(T) == typeof(DrinksDiscount))
        {
            return ConsumableType.DrinksDiscount;
        }
        
        if (typeof(T) == typeof(FreeCarCharging))
        {
            return ConsumableType.FreeCarCharging;
        }

        if (typeof(T) == typeof(InternshipDays))
        {
            return ConsumableType.InternshipDays;
        }

        return ConsumableType.None;
    }

    private void ExpirePurchase()
    {
        ChosenConsumableType.Value = ConsumableType.None;
    }

    #endregion
}

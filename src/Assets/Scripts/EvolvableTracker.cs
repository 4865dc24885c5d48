/*
 * Tracks an upgrade stage for each evolvable type in the player's saved data, and buys the next
 * stage through the purchase service. Init must run before anything else. It fetches the save and
 * the evolvable list, then seeds stage 0 for each type name not yet saved, leaving saved stages
 * untouched. Stages are keyed by runtime type name, so evolvables of one type share a counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EvolvableTracker : IEvolvableTracker, IInitializable, IService
{
    [Serializable]
    public class EvolvableTrackerState
    {
        public Dictionary<string, int> Stages;

        public EvolvableTrackerState()
        {
            Stages = new Dictionary<string, int>();
        }
    }

    private PlayerCloudData _cloudData;
    private Evolvable[] _allEvolvables;

    public void Init()
    {
        _cloudData = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
        _allEvolvables = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().GetAllEvolvables();

        foreach (Evolvable evolvable in _allEvolvables)
        {
            if (!Stages.ContainsKey(evolvable.GetType().Name))
            {
                Stages[evolvable.GetType().Name] = 0;
            }
        }
    }

    /// <summary>
    /// Reads straight through to the save game, so it only works once Init has set _cloudData.
    /// </summary>
    public Dictionary<string, int> Stages => _cloudData.SaveGame.EvolvableTrackerState.Stages;

    /// <summary>
    /// Consumables are left out of both lists; the purchasable list also needs GetPurchasable to
    /// return data.
    /// </summary>
    public IEnumerable<ManagerOfficePurchasable> AllEvolvables => _allEvolvables.Where(e => !(e is Consumable));
    public IEnumerable<ManagerOfficePurchasable> AllPurchasableEvolvables => AllEvolvables.Where(e => e.GetPurchasable() != null);

    public T GetEvolvable<T>() where T : Evolvable
    {
        return _allEvolvables.OfType<T>().FirstOrDefault();
    }

    public void Purchase<T>() where T : SimpleEvolvable
    {
        T evolvable = GetEvolvable<T>();
        PurchasableEntityData entityData = evolvable.GetPurchasable();

        Action purchaseSuccesfulCallback = () =>
        {
            // Runs only if the purchase service invokes the callback; until then the stage stays
            // unchanged.
            Stages[evolvable.GetType().Name]++;
            Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>().UpdateShopHighlightStateOfSpecificItem(evolvable.GetName(), DotHighlightState.PurchasedAndSeen);
        };

        Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().Purchase(entityData.CoinsCost, entityData.GemsCost, purchaseSuccesfulCallback, "managerUpgrade", evolvable.GetDisplayName(), "-");
    }
}

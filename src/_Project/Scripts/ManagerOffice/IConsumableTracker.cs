/*
 * Lists the consumable kinds, None included. The tracker exposes the chosen kind reactively, lists
 * purchasable and all consumables, and buys one by type.
 */
using System.Collections.Generic;
using UniRx;

public enum ConsumableType
{
    None,
    LowerPrices,
    Exclusivity,
    DrinksDiscount,
    FreeCarCharging,
    InternshipDays
}

public interface IConsumableTracker : IService, IDestroyable
{
    ReactiveProperty<ConsumableType> ChosenConsumableType { get; }
    IEnumerable<ManagerOfficePurchasable> AllPurchasableConsumables { get; }
    IEnumerable<ManagerOfficePurchasable> GetAllConsumables { get; }
    void Purchase<T>() where T : Consumable;
    Consumable GetChosenConsumable();
}

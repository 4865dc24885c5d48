/*
 * Service contract for customer visits: it keeps regulars, retired regulars and ordinary
 * customers, a maximum customer count and speed-up counts, and spawns or retires regulars by name.
 */
using System.Collections.Generic;
using UniRx;

public interface IVisitDirectorService : IService
{
    ReactiveCollection<RegularCustomer> RegularCustomers { get; }
    /// <summary>
    /// Retired regulars sit in a plain List, so changes to it raise no reactive notifications,
    /// unlike the collections around it.
    /// </summary>
    List<RegularCustomer> RetiredRegularCustomers { get; }
    ReactiveCollection<Customer> Customers { get; }
    ReactiveProperty<int> MaxCustomers { get; }
    ReactiveProperty<int> TotalSpeedUps { get; }

    RegularCustomer SpawnSpecificRegular(string name, CustomerSex sex, RegularStats stats, RegularMetaData regularShopData, StaminaType staminaType, CharacterVisualData charVisualData = null);
    void RetireRegular(string name);

    ReactiveProperty<bool> IsTheFirstSpeedupEnabled { get; }
}

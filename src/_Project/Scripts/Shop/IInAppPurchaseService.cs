/*
 * Store contract: reactive ready flag, purchase by item, product list and a stream of gem chest
 * purchases.
 */
using System;
using UniRx;

public interface IInAppPurchaseService : IService, IInitializable
{
    ReactiveProperty<bool> HasInitialized { get; }
    void Purchase(Purchasable id);
    HardCurrencyItem[] GetProducts();
    IObservable<Unit> OnGemChestPurchased();
}

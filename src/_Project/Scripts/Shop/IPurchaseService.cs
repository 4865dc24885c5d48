/*
 * Declares the coin or gem currency choice and a purchase service that charges a coin and gem
 * cost, or one cost in a chosen currency, running a callback on purchase.
 */
using System;
using UniRx;
using UnityEngine;

public enum PurchaseType
{
    Coins,
    Gems
}

public interface IPurchaseService : IService, IInitializable
{
    Action ActionUponPurchase { get; set; }

    void PurchasePreStep(int coinsCost, int gemsCost, Action prePurchaseAction, String fromWindow);
    void Purchase(int coinsCost, int gemsCost, Action actionUponPurchase, string itemType, string itemGUID, String fromWindow = "-");
    void Purchase(PurchaseType type, int cost, Action actionUponPurchase, string itemType, string itemGUID, String fromWindow = "-");
}

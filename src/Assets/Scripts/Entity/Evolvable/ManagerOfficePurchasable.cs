/*
 * Abstract base that makes each manager office item supply a description and purchase data.
 */
using UnityEngine;

public abstract class ManagerOfficePurchasable : Entity, IPurchasable
{
    public ManagerOfficePurchasableType Type;

    public abstract string GetDescription();
    public abstract PurchasableEntityData GetPurchasable();
}

using UnityEngine;

public enum ManagerOfficePurchasableType
{
    Consumable,
    RoomUpgrade,
}

public abstract class ManagerOfficePurchasable : Entity, IPurchasable
{
    public ManagerOfficePurchasableType Type;

    public abstract string GetDescription();
    public abstract PurchasableEntityData GetPurchasable();
}

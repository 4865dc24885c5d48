/// <summary>
/// Gives an item's internal name, its display name and its purchasable entity data.
/// </summary>
public interface IPurchasable
{
    string GetName();
    string GetDisplayName();
    PurchasableEntityData GetPurchasable();
}

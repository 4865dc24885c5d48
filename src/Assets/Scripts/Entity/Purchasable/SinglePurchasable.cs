/*
 * Manager office item with a fixed description and fixed purchase data, returned as stored rather
 * than chosen by stage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ManagerOfficeEntity", menuName = "Entity/SinglePurchasable")]
public class SinglePurchasable : ManagerOfficePurchasable, IPurchasable
{
    [TextArea(minLines:1,maxLines:5)]
    public string Description;

    public PurchasableEntityData Purchasable;

    public override string GetDescription()
    {
        return Description;
    }

    public override PurchasableEntityData GetPurchasable()
    {
        return Purchasable;
    }
}

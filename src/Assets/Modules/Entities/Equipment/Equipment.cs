/// <summary>
/// Equipment entity whose purchase and usage data are imported as nested CSV objects;
/// GetPurchasable exposes the purchase data to satisfy IPurchasable.
/// </summary>
public class Equipment : PhysicalEntity, IPurchasable
{
	[FromCSV(new string[] { }, NestedObject = true)]
	public PurchasableEntityData Purchasable;

	[FromCSV(new string[] { }, NestedObject = true)]
	public UsableEntityData Usable;

	public string AnimationTrigger;

	public PurchasableEntityData GetPurchasable()
	{
		return Purchasable;
	}
}

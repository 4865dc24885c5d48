/*
 * Defines a decoration asset whose fields are filled from CSV columns and whose purchase data is
 * exposed through IPurchasable. When a decoration limited to a bronze, silver or gold medal is
 * placed or removed, it reserves or returns that medal with the medals service; other limitations
 * do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Decoration", menuName = "Entity/Decoration")]
public class Decoration : PhysicalEntity, IPurchasable
{
	[FromCSV(new string[] { }, NestedObject = true)]
	public PurchasableEntityData Purchasable;

	[FromCSV(new string[] { "type" }, Importer = typeof(EnumImporter))]
	public DecorationType Type;

	[FromCSV(new string[] { "bonus" }, Importer = typeof(IntImporter))]
	public int Bonus;

	[FromCSV(new string[] { "range" }, Importer = typeof(IntImporter))]
	public int Range;

	[FromCSV(new string[] { "limited" }, Importer = typeof(EnumImporter))]
	public DecorationLimitation Limitation;

	public PurchasableEntityData GetPurchasable()
	{
		return Purchasable;
	}

	public void OnEntityPlaced()
	{
		// Placement and removal are paired so that each reservation made here is matched by the
		// return in OnEntityRemoved. Unlisted limitations, such as None, fall through the switch
		// untouched.
		switch (Limitation)
		{
		case DecorationLimitation.BronzeMedal:
		case DecorationLimitation.SilverMedal:
		case DecorationLimitation.GoldMedal:
		{
			Singleton<ServiceLocator>.Instance.GetService<IMedalsService>().ReserveForDisplay(Limitation.ToMedal());
			break;
		}
		}
	}

	public void OnEntityRemoved()
	{
		switch (Limitation)
		{
		case DecorationLimitation.BronzeMedal:
		case DecorationLimitation.SilverMedal:
		case DecorationLimitation.GoldMedal:
		{
			Singleton<ServiceLocator>.Instance.GetService<IMedalsService>().ReturnFromDisplay(Limitation.ToMedal());
			break;
		}
		}
	}
}

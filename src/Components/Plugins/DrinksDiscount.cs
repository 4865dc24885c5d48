/*
 * Drinks discount consumable that also gives a furniture retention bonus, read from a per-stage
 * array in the same way as the max-customer modifier.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DrinksDiscount", menuName = "Entity/Consumable/DrinksDiscount")]
public class DrinksDiscount : Consumable
{
	[SerializeField]
	private float[] FurnitureRetentionBonuses;

	public float GetFurnitureRetentionBonus()
	{
		return FurnitureRetentionBonuses[EvolvableTracker.Stages[EvolvableType]];
	}
}

/*
 * Evolvable consumable whose max-customer modifier is read from a per-stage array, indexed by the
 * stage tracked for its EvolvableType, so the array needs an entry for every reachable stage.
 */
using UnityEngine;

public abstract class Consumable : Evolvable
{
	[Space(10f)]
	public ConsumableType ConsumableType;

	[SerializeField]
	private float[] MaxCustomersModifiers;

	public float GetMaxCustomerModifier()
	{
		return MaxCustomersModifiers[EvolvableTracker.Stages[EvolvableType]];
	}
}

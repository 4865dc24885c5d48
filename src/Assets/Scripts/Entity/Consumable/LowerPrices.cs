/*
 * Returns the income modifier for this consumable type, indexed by its current stage in the
 * evolvable tracker.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LowerPrices", menuName = "Entity/Consumable/LowerPrices")]
public class LowerPrices : Consumable
{
    [SerializeField]
    private float[] IncomeModifiers;

    public float GetIncomeModifier()
    {
        return IncomeModifiers[EvolvableTracker.Stages[EvolvableType]];
    }
}

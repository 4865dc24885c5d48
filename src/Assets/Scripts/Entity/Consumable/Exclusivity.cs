/*
 * Multiplies a crowns amount by the bonus for this consumable's current tracked stage, rounding to
 * the nearest int.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Exclusivity", menuName = "Entity/Consumable/Exclusivity")]
public class Exclusivity : Consumable
{
    [SerializeField] 
    private float[] CrownsEarnBonus;
    public int CrownsGainIncrease(int crowns)
    {
        float crownsIncreased = CrownsEarnBonus[EvolvableTracker.Stages[EvolvableType]];
        // At a bonus of 1.5, 7 crowns gives 10.5, which Mathf.RoundToInt rounds to the even 10.
        return Mathf.RoundToInt(crowns * crownsIncreased);
    }
}

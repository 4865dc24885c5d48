/*
 * Returns DefaultCostDivisor at stage 0, and otherwise CostDivisor[stage - 1]. For example, stage
 * 2 reads index 1 of the list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "HeadhunterCostUpgrade", menuName = "Entity/Evolvable/HeadhunterCostUpgrade")]
public class HeadhunterCostUpgrade : SimpleEvolvable
{
	[Header("Default")]
	public int DefaultCostDivisor;
	[Header("Upgrades")]
	public List<int> CostDivisor;

	public int GetCostDivisor()
	{
		if (EvolvableTracker.Stages[EvolvableType] == 0)
			return DefaultCostDivisor;
		return CostDivisor[EvolvableTracker.Stages[EvolvableType] - 1];
	}
}

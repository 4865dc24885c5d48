/*
 * Gives the level divisor and contract multiplier for the current upgrade stage. Stage 0 uses the
 * Default values, and stage n uses element n-1 of the matching list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "HeadhunterContractUpgrade", menuName = "Entity/Evolvable/HeadhunterContractUpgrade")]
public class HeadhunterContractUpgrade : SimpleEvolvable
{
	[Header("Default")]
	public int DefaultLevelDivisor;
	public int DefaultTimesContractMultiplier;
	[Header("Upgrades")]
	public List<int> LevelDivisor;
	public List<int> TimesContractMultiplier;
	
	public int GetDivisor()
	{
		if (EvolvableTracker.Stages[EvolvableType] == 0)
			return DefaultLevelDivisor;
		return LevelDivisor[EvolvableTracker.Stages[EvolvableType] - 1];
	}

	public int GetMultiplier()
	{
		if (EvolvableTracker.Stages[EvolvableType] == 0)
			return DefaultTimesContractMultiplier;
		return TimesContractMultiplier[EvolvableTracker.Stages[EvolvableType] - 1];
	}

}

/*
 * Returns DefaultStarLevel at stage 0, and otherwise StarLevel[stage - 1]. For example, stage 1
 * reads the first upgrade entry.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "HeadhunterStarUpgrade", menuName = "Entity/Evolvable/HeadhunterStarUpgrade")]
public class HeadhunterStarUpgrade : SimpleEvolvable
{
	[Header("Default")]
	public int DefaultStarLevel;
	[Header("Upgrades")]
	public List<int> StarLevel;
	
	public int GetMaxStarLevel()
	{
		if (EvolvableTracker.Stages[EvolvableType] == 0)
			return DefaultStarLevel;
		return StarLevel[EvolvableTracker.Stages[EvolvableType] - 1];
	}

}

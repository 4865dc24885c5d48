/*
 * Tracks a regular's three stats, each with its own XP and level counters, and raises OnChanged
 * after every public XP change. Adding XP to a stat levels it up at most once per call. When the
 * XP reaches the target, the stat and its level each rise by one, and the target is subtracted so
 * any surplus carries over.
 */
using System;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

[Serializable]
public class RegularStats
{
	[FromCSV(new [] { "strength" }, Importer = typeof(IntImporter))]
	public int Strength;
	[FromCSV(new [] { "speed" }, Importer = typeof(IntImporter))]
	public int Speed;
	[FromCSV(new [] { "beauty" }, Importer = typeof(IntImporter))]
	public int Beauty;

	public int StrengthXP;
	public int StrengthLevel;
	public int SpeedXP;
	public int SpeedLevel;
	public int BeautyXP;
	public int BeautyLevel;

	private Subject<Unit> _onChangedSubject = new Subject<Unit>();
	/// <summary>
	/// Keeps the change stream out of JSON output.
	/// </summary>
	[JsonIgnore]
	public IObservable<Unit> OnChanged => _onChangedSubject;

	/// <summary>
	/// Levels start at 1, so the first target is (int)(10 + 1.225) = 11.
	/// </summary>
	public RegularStats()
	{
		StrengthLevel = 1;
		SpeedLevel = 1;
		BeautyLevel = 1;
	}

	/// <summary>
	/// Adds the equipment's XP change to all three stats, then notifies once.
	/// </summary>
	public void UsedEquipment(GymEquipment gymEquipment)
	{
		AddStrengthXP(gymEquipment.StrengthXpChangeOnUse);
		AddSpeedXP(gymEquipment.SpeedXpChangeOnUse);
		AddBeautyXP(gymEquipment.BeautyXpChangeOnUse);
		
		_onChangedSubject.OnNext(Unit.Default);
	}
	
	/// <summary>
	/// A stat outside the three cases adds no XP but still notifies.
	/// </summary>
	public void AddXpTo(StatName stat, int xp)
	{
		switch (stat)
		{
			case StatName.Strength:
				AddStrengthXP(xp);
				break;
			case StatName.Beauty:
				AddBeautyXP(xp);
				break;
			case StatName.Speed:
				AddSpeedXP(xp);
				break;
		}
		_onChangedSubject.OnNext(Unit.Default);
	}
	
	private void AddStrengthXP(int xp)
	{
		StrengthXP += xp;
		int levelTarget = GetLevelTarget(StatName.Strength);

		// At level 1 (target 11), adding 30 XP gives level 2 with 19 XP left. That remainder stays
		// above the next target of 11 until another call.
		if (StrengthXP >= levelTarget)
		{
			Strength += 1;
			StrengthLevel++;
			StrengthXP -= levelTarget;
		}
	}

	private void AddSpeedXP(int xp)
	{
		SpeedXP += xp;
		int levelTarget = GetLevelTarget(StatName.Speed);
		if (SpeedXP >= levelTarget)
		{
			Speed += 1;
			SpeedLevel++;
			SpeedXP -= levelTarget;
		}
	}

	private void AddBeautyXP(int xp)
	{
		BeautyXP += xp;
		int levelTarget = GetLevelTarget(StatName.Beauty);
		if (BeautyXP >= levelTarget)
		{
			Beauty += 1;
			BeautyLevel++;
			BeautyXP -= levelTarget;
		}
	}
	
	public int GetStat(StatName compStat)
	{
		switch (compStat)
		{
			case StatName.Strength:
				return Strength;
			case StatName.Speed:
				return Speed;
			case StatName.Beauty:
				return Beauty;
			default:
				// Any other StatName throws.
				throw new UnityEngine.UnityException("Wrong stat " + compStat);
		}
	}

	public override string ToString()
	{
		return $"Strength {Strength} Speed {Speed} Beauty {Beauty}";
	}

	public int GetLevelTarget(StatName statName)
	{
		// An unmatched stat keeps level 1 and so gets a target of 11.
		float level = 1;
		switch (statName)
		{
			case StatName.Strength:
				level = StrengthLevel;
				break;
			case StatName.Speed:
				level = SpeedLevel;
				break;
			case StatName.Beauty:
				level = BeautyLevel;
				break;
		}
		// The target grows with level: level 2 gives (int)(10 + 1.5006) = 11, and level 10 gives
		// (int)(10 + 7.61) = 17.
		return (int)(10 + Mathf.Pow(1.225f, level));
	}

}

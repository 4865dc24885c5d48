/*
 * Gym equipment asset that grants coins and strength, speed and beauty XP on each use, and names
 * the stat used in competitions.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GymEquipment", menuName = "Entity/GymEquipment")]
public class GymEquipment : Equipment
{
	[FromCSV(new string[] { "gold" }, Importer = typeof(IntImporter))]
	public int CoinRewardOnUse;

	[FromCSV(new string[] { "strength" }, Importer = typeof(IntImporter))]
	public int StrengthXpChangeOnUse;

	[FromCSV(new string[] { "speed" }, Importer = typeof(IntImporter))]
	public int SpeedXpChangeOnUse;

	[FromCSV(new string[] { "beauty" }, Importer = typeof(IntImporter))]
	public int BeautyXpChangeOnUse;

	/// <summary>
	/// Uses EnumImporter, whereas Furniture's flavour uses EnumFromNumImporter.
	/// </summary>
	[FromCSV(new string[] { "competition stat" }, Importer = typeof(EnumImporter))]
	public StatName CompetitionStat;
}

/*
 * Customer spawning settings. Serialized fields hold tiers, prefabs, load-game spawn shares and
 * level gates. Two lookup tables are rebuilt in Init from CSV data rather than stored in the
 * asset, because Unity does not serialize Dictionary fields.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName ="VisitDirector", menuName = "Settings/VisitDirector")]
public class VisitDirectorSettings : GymWorld.Settings
{
	public Dictionary<int, int> LevelToMaxCustomers;
	public Dictionary<int, int> PrestigeToCustomerTier;

	[Header("Ascension")]
	public Stamina[] CustomerTiers;
	public bool AscendOnlyWhenMaxedOutLevel;

	[Header("Prefabs")]
	public GameObject CustomerPrefab;
	public GameObject RegularCustomerPrefab;
	public GameObject MaleModel;
	public GameObject FemaleModel;

	[Header("Customer Save Game")]
	[Range(0f, 1f)]
	public float[] PercentOfMaxCustomersSpawnedOnLoadGame;	
	[Range(0f, 1f)]
	public float PercentOnGymEquipment;

	public float BaseSpawnRate = 30f;

	[Header("RegularsShop")]
	public int AllowRetireFirstRegularLevel = 10;
	public int LevelNeededForPersistingCustomers = 10;

	/// <summary>
	/// Each call replaces both dictionaries, then fills one entry per CSV row. For example, a row
	/// with PlayerLevel 3 and MaxCustomers 12 gives LevelToMaxCustomers[3] = 12.
	/// </summary>
	public override void Init(ISettingsService settingsService)
	{
		LevelToMaxCustomers = new Dictionary<int, int>();

		List<List<CSVData>> dataLevels = settingsService.LoadDataList("Data/CSV/MaxCustomers");

		foreach (List<CSVData> dataSingleEntry in dataLevels)
		{
			// A missing column leaves −1 in place, and a non-numeric cell makes int.Parse throw
			// FormatException.
			int level = -1;
			int maxCustomers = -1;
			foreach (var data in dataSingleEntry)
			{
				if (data.ColumnName == "PlayerLevel")
					level = int.Parse(data.Data);
				else if (data.ColumnName == "MaxCustomers")
					maxCustomers = int.Parse(data.Data);
			}
			// Add throws ArgumentException on a repeated level, including two rows that both lack
			// PlayerLevel and so share the key −1.
			LevelToMaxCustomers.Add(level, maxCustomers);
		}

		PrestigeToCustomerTier = new Dictionary<int, int>();

		dataLevels = settingsService.LoadDataList("Data/CSV/Prestige");

		foreach (List<CSVData> dataSingleEntry in dataLevels)
		{
			int prestige = -1;
			int customerTier = -1;
			foreach (var data in dataSingleEntry)
			{
				if (data.ColumnName == "Prestige")
					prestige = int.Parse(data.Data);
				else if (data.ColumnName == "Customer Tier")
					customerTier = int.Parse(data.Data);
			}
			// Same rules as above: the key is Prestige, the value is Customer Tier, and missing
			// columns default to −1.
			PrestigeToCustomerTier.Add(prestige, customerTier);
		}
	}
}

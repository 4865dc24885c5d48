/*
 * Serializable CSV row for a headhunter level that gives integer odds for 5-, 4-, 3- and 2-star
 * results.
 */
using System;

[Serializable]
public class HeadhunterLevelData
{
	[FromCSV(new string[] { "Level" }, Importer = typeof(IntImporter))]
	public int Level;

	[FromCSV(new string[] { "5-star" }, Importer = typeof(IntImporter))]
	public int Odds5Star;

	[FromCSV(new string[] { "4-star" }, Importer = typeof(IntImporter))]
	public int Odds4Star;

	[FromCSV(new string[] { "3-star" }, Importer = typeof(IntImporter))]
	public int Odds3Star;

	[FromCSV(new string[] { "2-star" }, Importer = typeof(IntImporter))]
	public int Odds2Star;
}

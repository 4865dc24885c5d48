/// <summary>
/// One CSV row pairing an ascension level with its crowns cost.
/// </summary>
public class AscensionLevelData
{
	[FromCSV(new string[] { "Ascension Level" }, Importer = typeof(IntImporter))]
	public int Level;

	[FromCSV(new string[] { "Crowns Cost" }, Importer = typeof(IntImporter))]
	public int CrownsCost;
}

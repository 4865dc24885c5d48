/// <summary>
/// One CSV row of daily quest rewards for a level; each quest column is read twice, once by a coin
/// importer and once by a gem importer, into separate coin and gem fields.
/// </summary>
public class DailyQuestRewardData
{
	[FromCSV(new string[] { "Level" }, Importer = typeof(IntImporter))]
	public int Level;

	/// <summary>
	/// Q1CoinsReward and Q1GemsReward come from the same Q1 column; only the importer differs, and
	/// Q2, Q3 and Qoverall follow the same pattern.
	/// </summary>
	[FromCSV(new string[] { "Q1" }, Importer = typeof(CoinCostImporter))]
	public int Q1CoinsReward;

	[FromCSV(new string[] { "Q1" }, Importer = typeof(GemCostImporter))]
	public int Q1GemsReward;

	[FromCSV(new string[] { "Q2" }, Importer = typeof(CoinCostImporter))]
	public int Q2CoinsReward;

	[FromCSV(new string[] { "Q2" }, Importer = typeof(GemCostImporter))]
	public int Q2GemsReward;

	[FromCSV(new string[] { "Q3" }, Importer = typeof(CoinCostImporter))]
	public int Q3CoinsReward;

	[FromCSV(new string[] { "Q3" }, Importer = typeof(GemCostImporter))]
	public int Q3GemsReward;

	[FromCSV(new string[] { "Qoverall" }, Importer = typeof(CoinCostImporter))]
	public int QOverallCoinsReward;

	[FromCSV(new string[] { "Qoverall" }, Importer = typeof(GemCostImporter))]
	public int QOverallGemsReward;
}

/*
 * These tests check that the settings service loads catalogue and tuning values, that CSV import
 * reports a missing column but still imports the others, and that the CSV reader parses quoted
 * cells.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Csv;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void CatalogueAndTuningLoadFromTheShippedFiles()
    {
        StartGame();
        var settings = Service<ISettingsService>();

        GymEquipment treadmill = settings.GetGymEquipment().First(e => e.Name == "Treadmill");
        Assert.Equal(10, treadmill.CoinRewardOnUse);
        Assert.Equal(new[] { 0, 50 }, settings.Load<LevelXPSettings>().LevelXP.Take(2));
        Assert.Equal(3, settings.Load<VisitDirectorSettings>().LevelToMaxCustomers[1]);
        // Repeated loads of the same settings type return the same instance.
        Assert.Same(settings.Load<VisitDirectorSettings>(), settings.Load<VisitDirectorSettings>());
    }

    [Fact]
    public void AMissingColumnIsReportedAndTheOthersStillImport()
    {
        var equipment = ScriptableObject.CreateInstance<GymEquipment>();

        // Only the "name" column is supplied. It fills Name, while CoinRewardOnUse logs a failure.
        CSVImporter.Import(equipment, new List<CSVData> { new CSVData { ColumnName = "name", Data = "Rower" } });

        Assert.Equal("Rower", equipment.Name);
        Assert.Contains(Debug.Lines, l => l.Contains("Failed to import CoinRewardOnUse because no data!"));
    }

    [Fact]
    public void CsvCellsMayQuoteCommasQuotesAndLineBreaks()
    {
        var row = new List<string>();
        // The middle cell is quoted and holds a comma, doubled quotes and a line break. The reader
        // must yield three cells, then report no further row.
        using (var reader = new CsvFileReader(new StringReader("a,\"b, \"\"c\"\"\nd\",e\n")))
        {
            Assert.True(reader.ReadRow(row));
            Assert.Equal(new[] { "a", "b, \"c\"\nd", "e" }, row);
            Assert.False(reader.ReadRow(row));
        }
    }
}

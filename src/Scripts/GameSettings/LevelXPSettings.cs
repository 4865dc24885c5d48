/*
 * Loads the XP CSV rows through the settings service and stores each row's "xp needed" value as an
 * integer in LevelXP, at the same index as its row.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelXP", menuName = "Settings/LevelXP")]
public class LevelXPSettings : GymWorld.Settings
{
    public int[] LevelXP { get; private set; }

    public override void Init (ISettingsService service)
    {
        var data = service.LoadDataList("Data/CSV/XP");

        LevelXP = new int[data.Count];

        for (int i = 0; i < data.Count; i++)
        {
            var dataSingleEntry = data[i];
            var xpValue = dataSingleEntry.Where(d => d.ColumnName == "xp needed").FirstOrDefault();
            // int.Parse throws if the cell is not an integer.
            LevelXP[i] = int.Parse(xpValue.Data);
        }
    }
}

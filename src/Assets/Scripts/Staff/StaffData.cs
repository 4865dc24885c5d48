/*
 * Holds one staff row loaded from CSV columns: a position type, effect text and one value for each
 * star rating from 1 to 5.
 */
using System;
using UnityEngine;

public class StaffData
{
    [FromCSV(new [] { "Position" }, Importer = typeof(EnumImporter))]
    public StaffType Type;
    
    [FromCSV(new [] { "Effect" }, Importer = typeof(StringImporter))]
    public string Effect;
    [FromCSV(new [] { "5-star" }, Importer = typeof(IntImporter))]
    public int Value5Star;
    [FromCSV(new [] { "4-star" }, Importer = typeof(IntImporter))]
    public int Value4Star;
    [FromCSV(new [] { "3-star" }, Importer = typeof(IntImporter))]
    public int Value3Star;
    [FromCSV(new [] { "2-star" }, Importer = typeof(IntImporter))]
    public int Value2Star;
    [FromCSV(new [] { "1-star" }, Importer = typeof(IntImporter))]
    public int Value1Star;

    /// <summary>
    /// Any level outside 1 to 5 throws UnityException instead of being clamped. For example, 3
    /// returns Value3Star, while 0 and 6 both throw.
    /// </summary>
    public int GetValueForStar(int starLevel)
    {
        switch (starLevel)
        {
            case 5:
                return Value5Star;
            case 4:
                return Value4Star;
            case 3:
                return Value3Star;
            case 2:
                return Value2Star;
            case 1:
                return Value1Star;
		}

        throw new UnityException($"Invalid star level {starLevel}");
    }
}

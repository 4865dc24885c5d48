/*
 * Defines rows, filled from CSV columns, for regulars that can be attracted through the shop. Each
 * row holds sex, unlock level, cost, three starting stats and identifying metadata.
 */
using System;
using UnityEngine;

[Serializable]
public class RegularShopAttractOption
{
    [FromCSV(new [] { "sex" }, Importer = typeof(EnumImporter))]
    public CustomerSex Sex;

    [FromCSV(new [] { "level" }, Importer = typeof(IntImporter))]
    public int LevelUnlock;

    [FromCSV(new [] { "price" }, Importer = typeof(IntImporter))]
    public int Cost;

    [FromCSV(new [] { "strength" }, Importer = typeof(IntImporter))]
    public int Strength;

    [FromCSV(new [] { "speed" }, Importer = typeof(IntImporter))]
    public int Speed;

    [FromCSV(new [] { "beauty" }, Importer = typeof(IntImporter))]
    public int Beauty;

    /// <summary>
    /// The empty column list with NestedObject marks RegularMetaData as a nested object whose own
    /// FromCSV fields name its columns.
    /// </summary>
    [FromCSV(new string[]{}, NestedObject = true)]
    public RegularMetaData RegularShopData;
}

/// <summary>
/// Identifies a regular by its ID from the "regular" column, its star count and its VIP flag.
/// </summary>
[Serializable]
public class RegularMetaData
{
    [FromCSV(new [] { "regular" }, Importer = typeof(StringImporter))]
    public string ID;

    [FromCSV(new [] { "star" }, Importer = typeof(IntImporter))]
    public int Stars;

    [FromCSV(new[] {"vip"}, Importer = typeof(BoolImporter))]
    public bool IsVIP;
}

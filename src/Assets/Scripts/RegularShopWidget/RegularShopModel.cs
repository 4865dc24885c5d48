/*
 * Holds one regular customer entry for the shop: identity, name, sex, stats, price, star rating,
 * VIP flag, unlock level and look.
 */
using UnityEngine;

public class RegularShopModel
{
    public readonly string ID;
    public readonly string DisplayName;
    public readonly CustomerSex CustomerSex;
    public readonly RegularStats RegularStats;
    public readonly int Cost;
    public readonly int Stars;
    public readonly bool IsVIP;
    public readonly int LevelUnlock;
    public readonly CharacterVisualData CharVisualData;
    /// <summary>
    /// IsHired and Portrait are the only settable members; everything else is fixed at
    /// construction.
    /// </summary>
    public bool IsHired { get; set; }
    public Sprite Portrait { get; set; }

    /// <summary>
    /// The constructor takes no portrait, so Portrait stays null until a caller assigns it.
    /// </summary>
    public RegularShopModel(string id, string displayName, CustomerSex customerSex, RegularStats regularStats,
	    int cost, int stars, bool isVIP, bool isHired, int levelUnlock, CharacterVisualData charVisualData)
    {
	    ID = id;
	    DisplayName = displayName;
	    CustomerSex = customerSex;
	    RegularStats = regularStats;
	    Cost = cost;
	    Stars = stars;
	    IsVIP = isVIP;
	    IsHired = isHired;
	    LevelUnlock = levelUnlock;
	    CharVisualData = charVisualData;
    }
}

/*
 * Plain data for one hard-currency shop entry: purchasable ID, display texts, icon and currency
 * amounts.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class HardCurrencyItem
{
    public Purchasable ID;
    public string Name;
    public string Cost;
    public string Description;
    public Sprite Icon;
    public long HardCurrencyToGain;
    public int BonusHardCurrency;
}

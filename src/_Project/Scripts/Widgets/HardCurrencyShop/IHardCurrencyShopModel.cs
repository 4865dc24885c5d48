/// <summary>
/// Supplies the hard currency items the shop lists.
/// </summary>
public interface IHardCurrencyShopModel
{
    HardCurrencyItem[] GetHCItems();
}

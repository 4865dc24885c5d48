/*
 * Shop window view that opens or closes, deactivates all items, and returns an item view by index.
 */
namespace HardCurrencyShop
{
    public interface IHardCurrencyShopViewPresenter : MVC.IBaseWindowViewPresenter
    {
        void Open(bool shouldOpen);
        IHardCurrencyItemViewPresenter GetItemAt(int index);
        void DeactivateAllItems();
    }
}

/*
 * Room section of the shop: loads room data from the shop model when constructed, shows each
 * room's description, and passes a purchased room to the model for placement.
 */
namespace ShopWidget
{
    public class ShopRoomsController : ShopSectionController<Room>, IShopSectionController
    {

        public ShopRoomsController(IShopViewPresenter viewPresenter) : base (viewPresenter)
        {
            _data = _shopModel.GetRoomsData();
        }
        
        protected override ShopSection Section => ShopSection.Rooms;

        protected override void SetPropertiesForItem(int index)
		{
			var itemViewPresenter = _viewPresenter.GetItemAt(index);
			
			Room item = _data[index];
			FormatPropertyToViewer(itemViewPresenter, PropertyType.Description, description:item.Description);
        }

        protected override void ActionUponPurchase(int index)
        {
            _shopModel.PlaceRoom(_data[index]);
        }
        
        /// <summary>
        /// Exposes the inherited GetItemAt through the non-generic interface as an IPurchasable.
        /// </summary>
        IPurchasable IShopSectionController.GetItemAt(int index)
        {
            return GetItemAt(index);
        }
    }
}

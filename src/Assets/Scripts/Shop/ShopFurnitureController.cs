/*
 * Presents furniture as a shop section on top of the shared section controller. It loads furniture
 * data, fills rows for usage time, stamina restored, retention chance and flavour, and places a
 * bought item through the shop model.
 */
namespace ShopWidget
{
    public class ShopFurnitureController : ShopSectionController<Furniture>, IShopSectionController
    {

        public ShopFurnitureController(IShopViewPresenter viewPresenter) : base (viewPresenter)
        {
            _data = _shopModel.GetFurnitureData();
        }
        
        protected override ShopSection Section => ShopSection.Furniture;

        protected override void SetPropertiesForItem(int index)
		{
            var itemViewPresenter = _viewPresenter.GetItemAt(index);
        
            Furniture item = _data[index];
            UsableEntityData usableData = item.Usable;
			
            FormatPropertyToViewer(itemViewPresenter, PropertyType.UsageTime, (int)usableData.UseTime);
            // StaminaRestored makes the stamina formatter put a plus sign before the value, unlike
            // StaminaSpent in the equipment section.
            FormatStaminaProperty(itemViewPresenter, PropertyType.StaminaRestored, usableData.StaminaChange);
            FormatPropertyToViewer(itemViewPresenter, PropertyType.RetentionPercent, item.RetentionChance);
            FormatPropertyToViewer(itemViewPresenter, PropertyType.Flavor, (int) item.Flavour);
        }

        protected override void ActionUponPurchase(int index)
        {
            _shopModel.PlaceEntity(_data[index]);
        }
        
        IPurchasable IShopSectionController.GetItemAt(int index)
        {
            return GetItemAt(index);
        }
    }
}

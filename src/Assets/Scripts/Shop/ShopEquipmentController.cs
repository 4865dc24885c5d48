/*
 * Presents gym equipment as a shop section on top of the shared section controller. It loads
 * equipment data, fills four property rows per item from its usage data, coin reward and
 * competition stat, and places a bought item through the shop model.
 */
namespace ShopWidget
{
    public class ShopEquipmentController : ShopSectionController<GymEquipment>, IShopSectionController
    {

        public ShopEquipmentController(IShopViewPresenter viewPresenter) : base (viewPresenter)
        {
            _data = _shopModel.GetEquipmentData();
        }
        
        protected override ShopSection Section => ShopSection.Equipment;

        protected override void SetPropertiesForItem(int index)
		{
            var itemViewPresenter = _viewPresenter.GetItemAt(index);
        
            GymEquipment item = _data[index];
            UsableEntityData usableData = item.Usable;
			
            FormatPropertyToViewer(itemViewPresenter, PropertyType.UsageTime, (int)usableData.UseTime);
            // Stamina goes through its own formatter. For StaminaSpent it shows the value with no
            // plus sign, tinted by the stamina's tier.
            FormatStaminaProperty(itemViewPresenter, PropertyType.StaminaSpent, usableData.StaminaChange);
            FormatPropertyToViewer(itemViewPresenter, PropertyType.CoinsEarned, item.CoinRewardOnUse);
            FormatPropertyToViewer(itemViewPresenter, PropertyType.CompetitionStat, (int)item.CompetitionStat);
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

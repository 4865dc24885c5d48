
/*
 * Presents decorations as one shop section. The constructor loads decoration data from the shop
 * model. The base class handles focusing, prices and level locks. This class adds bonus, radius
 * and type rows for each item, places a bought decoration through the shop model, and also locks a
 * medal-limited decoration when its medal cannot be reserved.
 */
namespace ShopWidget
{
    public class ShopDecorationsController : ShopSectionController<Decoration>, IShopSectionController
    {
        private IMedalsService _medalsService;

        public ShopDecorationsController(IShopViewPresenter viewPresenter) : base (viewPresenter)
        {
            // _shopModel is created by the base constructor, which runs before this body, so it
            // can already be read here.
            _data = _shopModel.GetDecorationData();
            _medalsService = Singleton<ServiceLocator>.Instance.GetService<IMedalsService>();
        }

        protected override ShopSection Section => ShopSection.Decoration;

        protected override void SetPropertiesForItem(int index)
		{
            var itemViewPresenter = _viewPresenter.GetItemAt(index);
        
            Decoration item = _data[index];
            
            FormatPropertyToViewer(itemViewPresenter, PropertyType.DecorationBonus, item.Bonus);
            FormatPropertyToViewer(itemViewPresenter, PropertyType.DecorationRadius, item.Range);
            // The enum is passed as an int, and FormatPropertyToViewer casts it back to
            // DecorationType and shows its name in upper case.
            FormatPropertyToViewer(itemViewPresenter, PropertyType.DecorationType, (int) item.Type);
            
        }

        protected override void ItemLockUpdate(int index)
        {
	        base.ItemLockUpdate(index);

	        var item = _data[index];
	        var itemViewPresenter = _viewPresenter.GetItemAt(index);
	        if (item.Limitation == DecorationLimitation.BronzeMedal || 
	            item.Limitation == DecorationLimitation.SilverMedal ||
	            item.Limitation == DecorationLimitation.GoldMedal)
	        {
		        var medal = item.Limitation.ToMedal();

		        bool notInInventory = !_medalsService.CanReserveForDisplay(medal);
		        if (notInInventory)
		        {
			        // The base level check has already run, so the unlocked count includes this
			        // item if its level is reached. If the item is level-locked, the base text is
			        // kept and nothing was counted, so returning avoids an extra decrement.
			        // Otherwise the count is taken back and the text replaced: at level 5, with
			        // LevelUnlocked 3 and no medal available, the count goes +1 then -1 and the
			        // item shows as locked with the medal message.
			        bool isLevelLocked = _dataPurchasables[index].LevelUnlocked > _levelXP.Level.Value;
			        if (isLevelLocked)
			        {
				        return;
			        }
			        
			        _unlockedItemsCount--;
			        itemViewPresenter.SetItemLocked(notInInventory, $"No {medal} medals");
		        }
	        }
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

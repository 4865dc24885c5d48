/*
 * Presents manager office purchases as one shop section, with consumables first and evolvables
 * after them. The list is built from the consumable and evolvable trackers. At construction it
 * holds every item; each time the section gains focus it is rebuilt with only the items currently
 * purchasable. Item indexes therefore refer to the list from the last focus. Consumables are also
 * locked while any consumable is active, and each purchase is sent to the matching tracker
 * according to the item's concrete type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ShopWidget
{
    public class ShopManagerController : ShopSectionController<ManagerOfficePurchasable>, IShopSectionController
    {
        private IConsumableTracker _consumableTracker;
        private IEvolvableTracker _evolvableTracker;

        public ShopManagerController(IShopViewPresenter viewPresenter) : base(viewPresenter)
        {
	        var serviceLocator = Singleton<ServiceLocator>.Instance;
            _consumableTracker = serviceLocator.GetService<IConsumableTracker>();
            _evolvableTracker = serviceLocator.GetService<IEvolvableTracker>();
            
            // Both trackers must be assigned before this call, because UpdateData reads each of
            // them.
            UpdateData(false);
        }

        protected override ShopSection Section => ShopSection.Manager;

        public override void Focus(int focusItem = -1)
        {
	        // The list is rebuilt before base.Focus, which derives _dataPurchasables and the item
	        // views from _data, so both use the filtered list.
	        UpdateData(true);
	        base.Focus(focusItem);
        }
        protected override void SetPropertiesForItem(int index)
		{
			var itemViewPresenter = _viewPresenter.GetItemAt(index);
			
			ManagerOfficePurchasable item = _data[index];
			FormatPropertyToViewer(itemViewPresenter, PropertyType.Description, description: item.GetDescription());
        }

        protected override void ItemLockUpdate(int index)
        {
	        base.ItemLockUpdate(index);

	        var item = _data[index];
	        var itemViewPresenter = _viewPresenter.GetItemAt(index);

	        if (item.Type == ManagerOfficePurchasableType.Consumable)
	        {
		        // An active consumable of any type locks every consumable whose level is reached.
		        // Level-locked consumables keep the base message and were never counted, so
		        // nothing is subtracted for them.
		        bool activeConsumable = _consumableTracker.ChosenConsumableType.Value != ConsumableType.None;
		        bool isLevelLocked = _data[index].GetPurchasable().LevelUnlocked > _levelXP.Level.Value;
		        if (activeConsumable && !isLevelLocked)
		        {
			        _unlockedItemsCount--;
					itemViewPresenter.SetItemLocked(activeConsumable, "Currently Active");
		        }
	        }
        }

        protected override void ActionUponPurchase(int index)
        {
	        ManagerOfficePurchasable managerOfficePurchasable = _data[index];
	        switch (managerOfficePurchasable.Type)
	        {
		        // Each call buys only when the item is an instance of that type. An evolvable that
		        // matches none of the three types leads to no purchase and no log entry.
		        case ManagerOfficePurchasableType.Evolvable:
			        PurchaseEvolvable<HeadhunterCostUpgrade>(managerOfficePurchasable);
			        PurchaseEvolvable<HeadhunterContractUpgrade>(managerOfficePurchasable);
			        PurchaseEvolvable<HeadhunterStarUpgrade>(managerOfficePurchasable);
			        break;

		        case ManagerOfficePurchasableType.Consumable:
			        // The casts are tried in order, and the first match is bought through its
			        // generic type. A consumable of any other type only logs an error.
			        var lowerPrices = managerOfficePurchasable as LowerPrices;
			        if (lowerPrices != null)
			        {
				        _consumableTracker.Purchase<LowerPrices>();
				        break;
			        }
			        
			        var drinksDiscount = managerOfficePurchasable as DrinksDiscount;
			        if (drinksDiscount != null)
			        {
				        _consumableTracker.Purchase<DrinksDiscount>();
				        break;
			        }

			        var exclusivity = managerOfficePurchasable as Exclusivity;
			        if (exclusivity != null)
			        {
				        _consumableTracker.Purchase<Exclusivity>();
				        break;
			        }

			        var freeCarCharging = managerOfficePurchasable as FreeCarCharging;
			        if (freeCarCharging != null)
			        {
				        _consumableTracker.Purchase<FreeCarCharging>();
				        break;
			        }

			        var internshipDays = managerOfficePurchasable as InternshipDays;
			        if (internshipDays != null)
			        {
				        _consumableTracker.Purchase<InternshipDays>();
				        break;
			        }

			        Debug.LogError("Consumable purchase not implemented: " + managerOfficePurchasable.GetType());
			        break;

		        default:
			        Debug.LogError("Item type not found " + managerOfficePurchasable.GetType());
			        break;
	        }
        }

        private void UpdateData(bool filtered)
        {
	        // When filtered, only the items the trackers report as purchasable are used; otherwise
	        // the full sets are used.
	        IEnumerable<ManagerOfficePurchasable> consumables = filtered ?
		        _consumableTracker.AllPurchasableConsumables :
		        _consumableTracker.GetAllConsumables;
	        
	        var allDataEvolvables = filtered ? 
		        _evolvableTracker.AllPurchasableEvolvables :
		        _evolvableTracker.AllEvolvables;

	        // Consumables come first: with 3 consumables and 2 evolvables, the evolvables sit at
	        // indexes 3 and 4.
	        _data = consumables.Concat(allDataEvolvables).ToList();
        }

        private void PurchaseEvolvable<T>(ManagerOfficePurchasable managerOfficePurchasable) where T : SimpleEvolvable
        {
	        var evolvable = managerOfficePurchasable as T;
	        if (evolvable != null)
	        {
		        _evolvableTracker.Purchase<T>();
	        }
        }
        IPurchasable IShopSectionController.GetItemAt(int index)
        {
            return GetItemAt(index);
        }
    }
}

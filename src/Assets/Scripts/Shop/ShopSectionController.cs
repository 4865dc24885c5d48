/*
 * Shared base for shop sections that list purchasable items in a view presenter. A subclass fills
 * _data in its constructor and supplies the section, the property rows for each item and the
 * purchase action. Focus builds the item views, wires the purchase buttons and subscribes to
 * coins, gems and level; Unfocus drops those subscriptions and saves the scroll position. Prices,
 * lock states and the header's unlocked counter are written only by the coin, gem and level
 * handlers. _dataPurchasables must stay aligned with _data, since the code reads both lists by the
 * same index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace ShopWidget
{
    public abstract class ShopSectionController<T> where T : IPurchasable
    {
        protected readonly ICoinsService _coinsService;
        protected readonly IGemsService _gemsService;
        protected readonly IGymService _gymService;
        protected readonly ILevelXPService _levelXP;
        protected readonly IDotHighlightService _dotHighlightService;
 
        protected readonly PlayerCloudData _playerCloudData;
        protected IShopViewPresenter _viewPresenter;
        
        /// <summary>
        /// Scroll position kept between Unfocus and the next Focus; it starts at 0.
        /// </summary>
        protected float _scrollRectPos = 0f;
        
        /// <summary>
        /// Rebuilt from 0 on every level change. The base lock check adds one for each item whose
        /// level is reached, and subclasses subtract one for each item they lock for another
        /// reason.
        /// </summary>
        protected int _unlockedItemsCount;
        protected List<T> _data;
        protected List<PurchasableEntityData> _dataPurchasables;
        
        protected readonly IconSettings _iconSettings;
        
        protected CompositeDisposable _disposables;
        protected IShopModel _shopModel;
        
        public ShopSectionController(IShopViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
            _gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();
            _levelXP = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            _gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            _playerCloudData = Singleton<ServiceLocator>.Instance.GetService<PlayerCloudData>();
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            _iconSettings = settingsService.Load<IconSettings>();
		
            _disposables = new CompositeDisposable();
            // Each controller creates its own ShopWidgetModel here, before the subclass
            // constructor runs and loads its data from it.
            _shopModel = new ShopWidgetModel();
            _dataPurchasables = new List<PurchasableEntityData>();
            _dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();
        }
        
        protected abstract ShopSection Section { get; }
        
        protected abstract void ActionUponPurchase(int index);

        public IPurchasable GetItemAt(int index)
        {
            // Only indexes past the end return null; a negative index goes to the list indexer,
            // which throws.
            if (index >= _data.Count)
			{
                return null;
            }

            return _data[index];
        }

        protected abstract void SetPropertiesForItem(int index);

        public virtual void Focus(int focusItem = -1)
        {
            _disposables.Clear();
            // Rebuilt on every focus so it matches the current _data, because a subclass may
            // replace _data before calling this method.
            _dataPurchasables = _data.Select(item => item.GetPurchasable()).ToList();
            _viewPresenter.DeactivateAllItems();

            for (int i = 0; i < _data.Count; i++)
            {
                // A for loop shares one variable across all iterations, so each purchase callback
                // captures its own copy. Without the copy, every button would pass _data.Count,
                // which is one past the last item.
                int index = i;
                var itemViewPresenter = _viewPresenter.GetItemAt(i);
                itemViewPresenter.SetItemNameText(_data[i].GetDisplayName());
                itemViewPresenter.SetItemIcon(_dataPurchasables[i].Image);
                itemViewPresenter.ClearItemProperties();
                SetPropertiesForItem(i);
                itemViewPresenter.PurchaseButtonClicked.Subscribe(_ => PurchaseItem(index)).AddTo(_disposables);
            }

            // Prices, lock states and the header counter are set only by these handlers. Clearing
            // _disposables on the next Focus or Unfocus stops them.
            _coinsService.Coins.Subscribe(_ => OnCoinsChange()).AddTo(_disposables);
            _gemsService.Gems.Subscribe(_ => OnGemsChange()).AddTo(_disposables);
            _levelXP.Level.Subscribe(_ => OnLevelChange()).AddTo(_disposables);
            UpdateDotHighlightStates(_dotHighlightService.ShopDotHighlightData);
            _viewPresenter.ForceScrollVirtualizationUpdate();

            // With the default of -1, the view goes back to the position saved by the last
            // Unfocus.
            if (focusItem >= 0)
                _viewPresenter.OpenShopAt(focusItem);
            else
                _viewPresenter.SetScrollPos(_scrollRectPos);
        }

        public virtual void Unfocus()
        {
            _disposables.Clear();

            SaveScroll();
        }

        protected virtual void ItemLockUpdate(int index)
        {
            LockItemIfLevelNotReached(index);
        }

        protected void FormatPropertyToViewer(
	        IShopItemViewPresenter itemViewPresenter, 
	        PropertyType type, 
	        int value = 0, 
	        string description = "")
        {
            string msg = string.Empty;

            switch (type)
            {
                case PropertyType.UsageTime:
	                msg = TimeUtil.UsageTimeToString(value);
                    break;
                case PropertyType.CoinsEarned:
	                msg = CurrencyFormatter.CurrencyToString(value);
                    break;
                case PropertyType.RetentionPercent:
	                msg = $"{value}%";
                    break;
                case PropertyType.DecorationBonus:
					// For example, 5 shows as +5, 0 as 0 and -2 as -2.
					msg = value  > 0 ? $"+{value}" : value.ToString();
                    break;
                case PropertyType.DecorationRadius:
					msg = (value * CollisionMatrix.COLLISION_TO_WORLD).ToString();
                    break;
                case PropertyType.Flavor:
	                // The int is cast back to the enum and its name is upper-cased; a value with
	                // no named member prints as its number.
	                msg = ((FurnitureFlavors) value).ToString().ToUpper();
                    break;
                case PropertyType.CompetitionStat:
	                msg = ((StatName) value).ToString().ToUpper();
                    break;
                case PropertyType.Description:
					msg = description;
                    break;
                case PropertyType.DecorationType:
	                msg = ((DecorationType) value).ToString().ToUpper();
                    break;
            }
            
            // The icon is found by casting the property type to IconType, so each PropertyType
            // value must match its icon's number in IconType. A type with no case above still gets
            // an icon, but its text is empty.
            Sprite sprite = _iconSettings.GetIcon((IconType)type);
            itemViewPresenter.InstantiateItemProperty(type, sprite, msg);
        }

        protected void FormatStaminaProperty(
	        IShopItemViewPresenter itemViewPresenter, 
	        PropertyType type,
	        Stamina stamina)
        {
	        string msg = string.Empty;

	        switch (type)
	        {
		        case PropertyType.StaminaSpent:
			        msg = $"{stamina.Value}";
			        break;
		        case PropertyType.StaminaRestored:
			        msg = $"+{stamina.Value}";
			        break;
	        }
	        
	        // Both stamina types use the stamina icon, and the text is tinted with the colour of
	        // the stamina's tier. Any other property type leaves the text empty.
	        Sprite sprite = _iconSettings.GetIcon(IconType.Stamina);
	        itemViewPresenter.InstantiateItemProperty(
		        type, 
		        sprite, 
		        msg, 
		        stamina.Type.GetTierColor());
        }
        
        private void UpdateDotHighlightStates(IEnumerable<ShopDotHighlightData> highlights)
        {
	        int count = _data.Count;
	        for (int i = 0; i < count; i++)
	        {
		        var itemViewPresenter = _viewPresenter.GetItemAt(i);
		        // Items are matched by GetName, not by the display name. The first matching entry
		        // wins, and an item with no entry shows as Unavailable.
		        var highlight = 
			        highlights.FirstOrDefault(h => h.EntityName == _data[i].GetName());

		        if (highlight != null)
		        {
			        itemViewPresenter.SetHighlightDot(highlight.State);
		        }
		        else
		        {
			        itemViewPresenter.SetHighlightDot(DotHighlightState.Unavailable);
		        }			
	        }
        }

        private void PurchaseItem(int itemIndex)
        {
            ActionUponPurchase(itemIndex);
            // The purchase is applied first, and then the shop is closed through the shop
            // controller's IsOpened flag.
            Singleton<ServiceLocator>.Instance.GetService<IShopController>().IsOpened.Value = false;
        }
        
        private void LockItemIfLevelNotReached(int index)
        {
            var itemViewPresenter = _viewPresenter.GetItemAt(index);
            bool isLevelLocked = _dataPurchasables[index].LevelUnlocked > _levelXP.Level.Value;

            if (!isLevelLocked)
			{
            	_unlockedItemsCount++;
			}
            itemViewPresenter.SetItemLocked(isLevelLocked, "Unlock at\nLevel " + _dataPurchasables[index].LevelUnlocked.ToString());
        }
        
        private void OnCoinsChange()
        {
            if(_data == null) return;
            
            for(int i = 0; i < _data.Count; i++)
            {
                var itemViewPresenter = _viewPresenter.GetItemAt(i);
                // An item counts as gem-priced whenever GemsCost is not zero. All others are
                // coin-priced, including items where both costs are 0.
                bool isGems = _dataPurchasables[i].GemsCost != 0;

                if (isGems) continue;
                
                SetItemPrice(itemViewPresenter, false, _dataPurchasables[i].CoinsCost);
            }
        }
        
        private void OnGemsChange()
        {
            if(_data == null) return;
            
            for (int i = 0; i < _data.Count; i++)
            {
                var itemViewPresenter = _viewPresenter.GetItemAt(i);
                bool isGems = _dataPurchasables[i].GemsCost != 0;

                if (!isGems) continue;
                
                SetItemPrice(itemViewPresenter, true, _dataPurchasables[i].GemsCost);
            }
        }
        
        private void OnLevelChange()
        {
            if(_data == null) return;
            
            _unlockedItemsCount = 0;
            for (int i = 0; i < _data.Count; i++)
            {
                // Subclass overrides run here, after the counter reset, so their decrements cancel
                // the base check's increment for the same item.
                ItemLockUpdate(i);
            }
			UpdateMainShopText();
        }
        
        private void SetItemPrice(
	        IShopItemViewPresenter presenter, 
	        bool isGems, 
	        int cost)
        {
	        // A cost of 0 shows FREE and counts as affordable when the balance is not negative.
	        // Otherwise the flag tells whether the matching balance covers the cost; for example,
	        // 150 coins against a cost of 200 is not affordable.
	        presenter.SetItemPriceText(cost == 0 ? "FREE" : CurrencyFormatter.CurrencyToString(cost),
		        isGems, isGems ? cost <= _gemsService.Gems.Value : cost <= _coinsService.Coins.Value);
        }
        
        private void UpdateMainShopText()
        {
        	// For the decoration section with 3 of 5 items unlocked, this passes DECORATION and
        	// 3/5.
        	_viewPresenter.SetShopSection(Section.ToString().ToUpper(), _unlockedItemsCount + "/" + _data.Count);
        }

        private void SaveScroll()
        {
            _scrollRectPos = _viewPresenter.GetScrollPosition();
        }
    }
}

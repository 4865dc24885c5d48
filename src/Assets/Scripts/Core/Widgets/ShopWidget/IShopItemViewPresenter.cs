/*
 * Contracts for one shop entry in a virtualized scroll list: the view reports purchase clicks as
 * an observable and takes price, name, icon, lock state, property rows and a highlight dot.
 */
using System;
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UnityEngine;

namespace ShopWidget
{
	public enum PropertyType
	{
		CoinsEarned = 0,
		DecorationBonus = 1,
		Flavor = -1,
		StaminaSpent = -2,
		StaminaRestored = -3,
		Description = -4,
		CompetitionStat = -5,
		DecorationType = -6,
		UsageTime = 8,
		RetentionPercent = 9,
		DecorationRadius = 10
	}

	public interface IShopItemViewPresenter : IBaseViewPresenter, IScrollItemViewPresenter
	{
		void SetActive(bool active);

		// Outputs
		IObservable<Unit> PurchaseButtonClicked { get; }

		void SetItemPriceText(string text, bool isGems, bool hasEnoughCurrency);
		void SetItemNameText(string text);
		void SetItemIcon(Sprite sprite);
		void SetItemLocked(bool isLocked, string unlockText = "");
		void ClearItemProperties();
		/// <summary>
		/// Adds one property row per call; colorization is null when the caller omits it.
		/// </summary>
		void InstantiateItemProperty(PropertyType type, Sprite icon, string text, Color? colorization = null);
		void SetHighlightDot(DotHighlightState state);
	}
}

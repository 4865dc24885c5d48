/*
 * View contract for the shop window: it reports tab clicks and displayed item indices as
 * observables, hands out item sub-views by index, and controls scroll position, inertia and
 * virtualization refresh.
 */
using System;
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ShopWidget
{
	public interface IShopViewPresenter : IBaseWindowViewPresenter, IScrollRectViewPresenter
	{
		IObservable<ShopSection> OnShopSectionTabButtonClick { get; }
		IShopItemViewPresenter GetItemAt(int index);
		IObservable<int> OnItemIndexDisplayed();
		float GetScrollPosition();
		void SetScrollPos(float scrollRectPos);
		void Open(bool shouldOpen);
		void OpenShopAt(int focusItem);
		void SetShopSection(string title, string unlocked);
		void DeactivateAllItems();
		void StopInertia();
		void SetSectionHighlightDot(ShopSection section, DotHighlightState state);
		void ForceScrollVirtualizationUpdate();
	}
}

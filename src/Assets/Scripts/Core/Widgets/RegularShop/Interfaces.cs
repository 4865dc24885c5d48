/*
 * Declares the contracts for a regular shop window. The window presenter hands out item presenters
 * by index and can open or disable them. Each item presenter is also a virtualized scroll entry,
 * and the controller exposes a reactive opened flag.
 */
using System;
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UnityEngine;

namespace RegularShopWidget
{
	public interface IRegularItemViewPresenter : IBaseViewPresenter, IScrollItemViewPresenter
	{
		/// <summary>
		/// The stream carries Unit, so subscribers learn only that a click happened and not which
		/// item was clicked.
		/// </summary>
		IObservable<Unit> OnAttractRetireButtonClicked();
		void SetActive(bool active);

		void SetDisplayName(string name);
		void SetIcon(Sprite icon);
		void SetCostIcon(Sprite sprite, bool isVip);
		void SetCost(string cost);
		void SetStars(int stars);
		void SetVip(bool isVip);
		void SetHired(bool isHired, bool isVip);
		void SetLocked(string text);
		void EnableButton(bool button);
		void SetUnlocked();
		void SetHasCurrency(bool hasCoins, bool isVip);
	}

	public interface IRegularShopController : IService
	{
		ReactiveProperty<bool> IsOpened { get; }
	}

	public interface IRegularShopViewPresenter : IBaseWindowViewPresenter
	{
		IRegularItemViewPresenter GetRegularItemViewPresenterAt(int index);

		void Open(bool shouldOpen);
		void DisableAllItemViewPresenters();
	}
}

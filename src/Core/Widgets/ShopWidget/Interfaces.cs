/*
 * Shop sections and a controller with reactive open state and current section, which opens at a
 * section and item index.
 */
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UnityEngine;

namespace ShopWidget
{
	public enum ShopSection
	{
		Any,
		Equipment,
		Furniture,
		Decoration,
		Manager,
		Rooms,
		/// <summary>
		/// Both aliases have the same value as Any, so comparisons and switch cases cannot tell the
		/// three apart.
		/// </summary>
		AnyOrNone = Any,
		None = Any
	}

	public interface IShopController : IService
	{
		ReactiveProperty<bool> IsOpened { get; }
		ReactiveProperty<ShopSection> CurrentShopSection { get; }
		bool BlockNonItemClicks { get; set; }
		void OpenShopAt(ShopSection section, int index = -1);
	}
}

/*
 * View contract for a shop section, with one call that turns the section's focus on or off.
 */
using DG.Tweening;
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using XPLevelWidget;

namespace ShopWidget
{
	public interface IShopSectionViewPresenter : IBaseViewPresenter
	{
		void FocusSection(bool shouldActivate);
    }
}

/*
 * Controls one shop section; Focus takes an optional item index that defaults to -1.
 */
using MVC;
using StaminaWidget;
using UniRx;
using XPLevelWidget;
using TournamentWindow;

namespace ShopWidget
{
	public interface IShopSectionController
	{
		void Focus(int focusItem = -1);
		void Unfocus();
		IPurchasable GetItemAt(int index);
	}
}

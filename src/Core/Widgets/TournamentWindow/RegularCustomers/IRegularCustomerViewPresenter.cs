/*
 * View contract for one regular customer entry: it reports clicks as an observable and shows name,
 * stats, portrait, and selected, grayed-out and injured states.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TournamentWindow
{
	public interface IRegularCustomerViewPresenter : IBaseViewPresenter
    {
	    IObservable<Unit> OnClicked();
		void SetSelected(bool selected);
		void SetGrayedOut(bool grayedOut);
		void SetName(string name);
		void SetStrength(string text);
		void SetSpeed(string text);
		void SetBeauty(string text);
		void SetPortrait(Sprite portrait);
	    void SetInjured(bool injured);
    }
}

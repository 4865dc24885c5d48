/*
 * View contract for one competition row in the tournament window: it shows stat, type, remaining
 * time, lock state and selection, and reports selection as an observable.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using ShopWidget;
using UnityEngine.UI;

namespace TournamentWindow
{
	public interface ICompetitionViewPresenter : IBaseViewPresenter
	{
		void SetStat(StatName statName);
		void SetType(string text);
		void SetRemainingTime(string text);
		void SetLastColumn(string text);
		void SetIsRegularCustomerCompeting(bool isCompeting);
		IObservable<Unit> OnSelected();
		void SetSelected(bool selected);
		void SetLockedText(string text);
		void SetIsLocked(bool locked);
	}
}

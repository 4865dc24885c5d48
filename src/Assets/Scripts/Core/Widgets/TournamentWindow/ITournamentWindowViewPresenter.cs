/*
 * View contract for the tournament window: it lists regular customers and competitions through
 * indexed sub-views, shows the selected regular's portrait, attempts and button state, and reports
 * join/play and buy-attempt clicks as observables.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TournamentWindow
{
	public interface ITournamentWindowViewPresenter : IBaseWindowViewPresenter
	{
		void OpenClose(bool open);

		void SetAvailableTournaments(string text);
		void DisableAllRegularCustomerViews();
	    IRegularCustomerViewPresenter GetRegularCustomerViewAt(int index);
		void DisableAllCompetitionsViews();
		ICompetitionViewPresenter GetCompetitionViewAt(int index);
		void CompetitionsScrollToIndex(int index);

		IRegularCustomerViewPresenter SelectedRegularViewPresenter { get; }
		void SetSelectedRegularPortrait(Sprite portrait);
	    void SetSelectedRegularPlayAttempts(string text);
		void SetJoinPlayButtonInteractable(bool interactable);
		void SetSelectedRegularButtonText(string text);

	    IObservable<Unit> OnJoinPlayButtonClicked();
	    IObservable<Unit> OnBuyAttemptsButtonClicked();
	    void SetBuyAttemptsButtonActive(bool active);
	    /// <summary>
	    /// The isHardCurrency flag tells the view which currency the attempt price is in.
	    /// </summary>
	    void SetAttemptPrice(int price, bool isHardCurrency);
	}
}

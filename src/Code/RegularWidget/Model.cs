/*
 * A repository streams whole arrays of disposable regular customer models and returns competition
 * models. Each customer model exposes reactive attempt counters, observable stats, portrait and
 * injury state, and a purchase action.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;

namespace TournamentWindow
{
	public interface IModelRepository
	{
		IObservable<IRegularCustomerModel[]> OnRegularCustomerModelsChanged();
		CompetitionModel[] GetCompetitionModels();
	}

	public interface IRegularCustomerModel : IDisposable
    {
	    string Name { get; }
		ReactiveProperty<bool> IsInCompetition { get; }
		ReactiveProperty<int> PlayAttempts { get; }
		ReactiveProperty<int> PurchasedAttempts { get; }
		IObservable<bool> CanPlayMinigame { get; }

		IObservable<int> Strength { get; }
		IObservable<int> Speed { get; }
		IObservable<int> Beauty { get; }

		IObservable<Sprite> Portrait { get; }

		IObservable<bool> Injured { get; }

		void BuyPlayAttempt();
	}
}

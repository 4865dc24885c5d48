/*
 * Exposes one regular customer's competition status and stats as reactive values for the
 * tournament window. The constructor copies the competition service's per-name streams into three
 * ReactiveProperty fields and holds those subscriptions until Dispose. The stat streams re-read a
 * stat each time the stats change. The computed properties build a fresh observable on every read.
 */
using System;
using UniRx;
using UnityEngine;

namespace TournamentWindow
{
	public partial class RegularCustomerModel : IRegularCustomerModel, IDisposable
	{
		public RegularCustomerModel(RegularCustomer regular)
		{
			_regular = regular;
			_competitionService = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
			_disposables = new CompositeDisposable();
			Name = regular.Name;

			// These start at default values (false, 0) and change only when the matching service
			// stream emits for this Name.
			IsInCompetition = new ReactiveProperty<bool>();
			PlayAttempts = new ReactiveProperty<int>();
			PurchasedAttempts = new ReactiveProperty<int>();
			_competitionService.OnIsInCompetitionChanged(Name).Subscribe(isIn => IsInCompetition.Value = isIn).AddTo(_disposables);
			_competitionService.OnPlayAttemptsChanged(Name).Subscribe(attempts => PlayAttempts.Value = attempts).AddTo(_disposables);
			_competitionService.OnPurchasedAttemptsChanged(Name).Subscribe(attempts => PurchasedAttempts.Value = attempts).AddTo(_disposables);

			// StartWith(Unit.Default) makes each stat stream emit the current value on subscribe
			// instead of waiting for the first stats change.
			var statsChanged = regular.Stats.OnChanged.StartWith(Unit.Default);
			Strength = statsChanged.Select(_ => regular.Stats.GetStat(StatName.Strength));
			Speed = statsChanged.Select(_ => regular.Stats.GetStat(StatName.Speed));
			Beauty = statsChanged.Select(_ => regular.Stats.GetStat(StatName.Beauty));
		}

		public string Name { get; private set; }
		public ReactiveProperty<bool> IsInCompetition { get; private set; }
		public ReactiveProperty<int> PlayAttempts { get; private set; }
		public ReactiveProperty<int> PurchasedAttempts { get; private set; }
		public IObservable<bool> CanPlayMinigame
		{
			// This is true only when the service allows play and the customer is not injured, and
			// it emits nothing until both sources have emitted.
			get { return Observable.CombineLatest(_competitionService.OnCanPlayMinigameChanged(Name), _regular.State.Injury.Injury, (canPlay, isInjured) => canPlay && !isInjured); }
		}

		public IObservable<int> Strength { get; set; }
		public IObservable<int> Speed { get; set; }
		public IObservable<int> Beauty { get; set; }
		public IObservable<Sprite> Portrait
		{
			get { return Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>().GetSpriteFor(_regular.State.CharacterVisualData, _regular.CustomerSex, Name); }
		}

		public IObservable<bool> Injured
		{
			get
			{
				var injury = _regular.EntityContainer.GetEntity<RegularCustomerInjury>();
				// The current Value is prepended so subscribers get the injury state immediately.
				return Observable.StartWith(injury.Injury, injury.Injury.Value);
			}
		}

		public void BuyPlayAttempt()
		{
			_competitionService.PurchasePlayAttempt(Name);
		}

		private readonly CompositeDisposable _disposables;
		private readonly ICompetitionsService _competitionService;
		private readonly RegularCustomer _regular;
		
		/// <summary>
		/// This ends only the three service subscriptions made in the constructor.
		/// </summary>
		public void Dispose()
		{
			_disposables.Dispose();
		}
	}
}

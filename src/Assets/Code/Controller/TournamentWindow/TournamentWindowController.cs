/*
 * Drives the tournament window by connecting view events to competition and regular-customer
 * selection, joining, playing and buying play attempts. Two reactive properties hold the selected
 * competition and the selected regular, and each one's subscriber may write the other, so choosing
 * a competing regular selects their competition and vice versa. UpdateCompetitions rebuilds every
 * row from fresh models, clears the row subscriptions of the previous rebuild, and restores the
 * competition selection by index. Subscriptions that last as long as the window are tied to the
 * view presenter, while per-row and per-selection ones live in composite disposables.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

namespace TournamentWindow
{
	public partial class TournamentWindowController : ITournamentWindowController, IDestroyable, IService
	{
		/// <summary>
		/// The two selection subscribers write to each other; a UniRx ReactiveProperty does not
		/// re-emit an equal value, which ends the ping-pong once both settle.
		/// </summary>
		private readonly ReactiveProperty<CompetitionModel> _selectedCompetition;
		private readonly ReactiveProperty<IRegularCustomerModel> _selectedRegular;

		/// <summary>
		/// These hold per-row bindings of regular rows, per-row bindings of competition rows, and
		/// bindings to the selected regular's properties; each is cleared before it is refilled.
		/// </summary>
		private readonly CompositeDisposable _regularCustomersDisposables;
		private readonly CompositeDisposable _competitionsDisposables;
		private readonly CompositeDisposable _selectedRegularDisposables;

		private readonly ICompetitionsService _competitionService;
		private readonly IGymService _gymService;
		private readonly ILevelXPService _levelXP;
		private readonly IWindowService _windowService;
		private readonly IAnalyticsService _analytics;

		private readonly ITournamentWindowViewPresenter _viewPresenter;
		private readonly IModelRepository _modelRepo;

		private readonly CompetitionsSettings _settings;

		private IRegularCustomerModel[] _regularCustomerModels;
		private CompetitionModel[] _competitionModels;
		/// <summary>
		/// Competition models are new instances after every rebuild, so the selection is restored
		/// by this index; -1 means nothing to restore.
		/// </summary>
		private int _selectedCompetitionIndex;

		public TournamentWindowController(ITournamentWindowViewPresenter viewPresenter, IModelRepository modelRepo)
		{
			_regularCustomerModels = new IRegularCustomerModel[0];
			_competitionModels = new CompetitionModel[0];

			_viewPresenter = viewPresenter;
			_modelRepo = modelRepo;
			_competitionService = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
			_gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
			_levelXP = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
			_windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
			_analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();

			_regularCustomersDisposables = new CompositeDisposable();
			_competitionsDisposables = new CompositeDisposable();
			_selectedRegularDisposables = new CompositeDisposable();

			_selectedCompetition = new ReactiveProperty<CompetitionModel>();
			_selectedRegular = new ReactiveProperty<IRegularCustomerModel>();

			_settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CompetitionsSettings>();
			_selectedCompetitionIndex = -1;
			IsOpened = new ReactiveProperty<bool>();

			_windowService.Register(WindowType.Tournament, IsOpened);

			// A ReactiveProperty pushes its current value on subscribe, so this runs at once with
			// false and closes the view during construction.
			IsOpened.Subscribe(open =>
			{
				if(open)
				{
					Open();	
				}
				else
				{
					_viewPresenter.OpenClose(false);
				}
			}).AddTo(_viewPresenter);

			viewPresenter.OnCloseButtonClicked()
				.Subscribe(_ => IsOpened.Value = false)
				.AddTo(viewPresenter);


			// A regular who has not joined is entered into the selected competition and the rows
			// are rebuilt to show them; a regular already competing plays only while play attempts
			// remain.
			_viewPresenter.OnJoinPlayButtonClicked()
				.Subscribe(_ =>
				{
					var selectedRegular = _selectedRegular.Value;
					var selectedCompetition = _selectedCompetition.Value;
					if (!selectedRegular.IsInCompetition.Value)
					{
						_competitionService.JoinCompetition(selectedRegular.Name, _selectedCompetition.Value.Type, _selectedCompetition.Value.Stat);
						UpdateCompetitions();
					}
					else if (selectedRegular.PlayAttempts.Value > 0)
					{
						_competitionService.PlayMinigame(selectedRegular.Name);
						_analytics.TrackCompetitionPlayBegin(selectedCompetition.Stat);
					}
				})
				.AddTo(_viewPresenter);

			// An occupied competition selects its regular by name, or null if no model has that
			// name. A free competition drops a regular who is already competing, because that
			// regular cannot join a second one.
			_selectedCompetition.Subscribe(selectedCompetition =>
				{
					SelectCompetition(selectedCompetition);
					if (selectedCompetition == null) return;
					if (selectedCompetition.HasRegularCompeting)
					{
						var regularModel = _regularCustomerModels.FirstOrDefault(m => m.Name == selectedCompetition.RegularName);
						_selectedRegular.Value = regularModel;
					}
					else
					{
						if (_selectedRegular.Value != null && _selectedRegular.Value.IsInCompetition.Value)
						{
							_selectedRegular.Value = null;
						}
					}
				})
				.AddTo(_viewPresenter);

			// A competing regular pulls the selection to their competition, matched by stat, type
			// and equipment name. A free regular moves the selection off an occupied competition,
			// or off no selection, to the first unlocked free competition, and leaves it unchanged
			// when none exists.
			_selectedRegular.Subscribe(selectedRegular =>
			{
				SelectRegular(selectedRegular);
				if (selectedRegular == null) return; 
				if (selectedRegular.IsInCompetition.Value)
				{
					var competition = _competitionService.GetCompetition(selectedRegular.Name);
					var competitionModel = _competitionModels.FirstOrDefault(c => c.Stat == competition.Equipment.CompetitionStat && c.Type == competition.Type && c.EquipmentName == competition.Equipment.Name);
					_selectedCompetition.Value = competitionModel;
				}
				else
				{
					// && binds tighter than ||, so this reads "the selected competition is
					// occupied, or nothing is selected".
					if(_selectedCompetition.Value != null && _selectedCompetition.Value.HasRegularCompeting || _selectedCompetition.Value == null)
					{
						var competitionNotTaken = _competitionModels.FirstOrDefault(c => !c.HasRegularCompeting && c.HasEquipment);
						if (competitionNotTaken != null)
						{
							_selectedCompetition.Value = competitionNotTaken;
						}
					}
				}
			}).AddTo(_viewPresenter);

			// The selector only runs because of the empty Subscribe below, after both properties
			// have emitted and on each later change. For a free regular it shows JOIN, enables the
			// button only if the competition is unoccupied, and tracks an enter event.
			_selectedCompetition.CombineLatest(_selectedRegular, (selectedCompetition, selectedRegular) =>
				{
					if(selectedCompetition == null || selectedRegular == null) return Unit.Default;
					if (!_selectedRegular.Value.IsInCompetition.Value)
					{
						_viewPresenter.SetSelectedRegularButtonText("JOIN");
						_viewPresenter.SetJoinPlayButtonInteractable(!selectedCompetition.HasRegularCompeting);
						_analytics.TrackCompetitionEnter(selectedCompetition.Type, selectedCompetition.Stat);
					}
					return Unit.Default;
				})
				.Subscribe()
				.AddTo(_viewPresenter);

			// The repository emits its first batch during this subscription, so the regular list
			// and the rows are filled before construction ends.
			_modelRepo.OnRegularCustomerModelsChanged()
				.Subscribe(models =>
				{
					_regularCustomerModels = models;
					UpdateCompetitions();
				})
				.AddTo(_viewPresenter);

			// Only entities carrying a GymEquipmentView can change which competitions are
			// unlocked, so other additions and removals skip the rebuild.
			_gymService.AllEntities.ObserveAdd()
				.Where(e => e.Value.GetComponent<GymEquipmentView>() != null)
				.Subscribe(_ => UpdateCompetitions())
				.AddTo(_viewPresenter);

			_gymService.AllEntities.ObserveRemove()
				.Where(e => e.Value.GetComponent<GymEquipmentView>() != null)
				.Subscribe(_ => UpdateCompetitions())
				.AddTo(_viewPresenter);

			// The first purchase is priced in coins and later ones in gems: with 0 purchased,
			// coinsCost is the computed price and gemsCost is 0; with 1 purchased, gemsCost is
			// SecondPlayAttemptGemsCost. The regular is captured at click time, but the stat label
			// is read when the dialog is confirmed.
			_viewPresenter.OnBuyAttemptsButtonClicked().Subscribe(_ =>
			{
				var regular = _selectedRegular.Value;
				var purchasedAttempts = regular.PurchasedAttempts.Value;
				var cost = GetPurchasedAttemptsPrice(purchasedAttempts);
				var isFree = purchasedAttempts == 0;
				var coinsCost = isFree ? cost : 0 ;
				var gemsCost = isFree ? 0 : cost;
				var costType = isFree ? "Coins" : "Gems";
				var confirmationDialogBoxController = Singleton<ServiceLocator>.Instance
					.GetService<IConfirmationDialogBoxController>();
				
				confirmationDialogBoxController.ShowPopup("Purchase Play Attempt",
					$"Do you want to buy one play attempt for {cost} {costType}?", () =>
					{
						Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().Purchase(coinsCost,
							gemsCost,
							regular.BuyPlayAttempt, 
							"playAttempt", 
							_selectedCompetition.Value.Stat.ToString(),
							"playAttempt"); 
					});
			}).AddTo(_viewPresenter);

			// The coin price of the first attempt comes from ExperienceNeeded, so the buy button
			// is repriced on each level emission while a regular is selected.
			_levelXP.Level.Subscribe(_ =>
			{
				if(_selectedRegular.Value != null)
				UpdatePurchasedAttemptButton(_selectedRegular.Value.PurchasedAttempts.Value);
			}).AddTo(_viewPresenter);

			UpdateCompetitions();
		}

		/// <summary>
		/// Window-lifetime subscriptions were added to the view presenter, so these three
		/// containers are what this method releases.
		/// </summary>
		public void Destroy()
		{
			_competitionsDisposables.Dispose();
			_regularCustomersDisposables.Dispose();
			_selectedRegularDisposables.Dispose();
		}

		public IObservable<bool> IsRegularSelected
		{
			get { return _selectedRegular.Select(v => v != null); }
		}

		public IObservable<bool> IsCompetitionSelected
		{
			get { return _selectedCompetition.Select(v => v != null); }
		}

		public ReactiveProperty<bool> IsOpened { get; set; }

		/// <summary>
		/// Counts occupied competitions too; only the equipment has to be present.
		/// </summary>
		public bool AvailableCompetitionExists()
		{
			return _competitionModels.Any(model => model.HasEquipment);
		}

		/// <summary>
		/// Returns the first unlocked row, or -1 when none exists; the result suits
		/// OpenAtCompetition.
		/// </summary>
		public int GetFirstAvailableCompetitionIndex()
		{
			var length = _competitionModels.Length;
			for (var i = 0; i < length; i++)
			{
				if (_competitionModels[i].HasEquipment)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// If the window is closed, setting true runs Open and rebuilds the rows before the scroll.
		/// If it is already open, the value does not change, so no rebuild happens and only the
		/// scroll runs.
		/// </summary>
		public void OpenAtCompetition(int index)
		{
			IsOpened.Value = true;
			_viewPresenter.CompetitionsScrollToIndex(index);
		}

		private void Open()
		{
			_viewPresenter.OpenClose(true);
			UpdateCompetitions();
		}

		/// <summary>
		/// Old row subscriptions are cleared before the views are rebound, so earlier models'
		/// RemainingTime streams stop writing into reused views. Competition and regular models are
		/// bound by array index to the view at the same index.
		/// </summary>
		private void UpdateCompetitions()
		{
			_competitionModels = _modelRepo.GetCompetitionModels();
			_competitionsDisposables.Clear();
			_viewPresenter.DisableAllCompetitionsViews();
			for (var i = 0; i < _competitionModels.Length; i++)
			{
				var competitionModel = _competitionModels[i];
				var competitionView = _viewPresenter.GetCompetitionViewAt(i);
				competitionView.SetStat(competitionModel.Stat);
				competitionView.SetType(competitionModel.Type.ToString().ToUpper());
				// Occupied rows show "name: result"; free rows show the equipment name.
				competitionView.SetLastColumn(competitionModel.HasRegularCompeting ? $"{competitionModel.RegularName}: {competitionModel.Result}" : competitionModel.EquipmentName);
				competitionView.SetIsRegularCustomerCompeting(competitionModel.HasRegularCompeting);
				competitionView.SetLockedText($"Requires {competitionModel.EquipmentName}");
				competitionView.SetIsLocked(!competitionModel.HasEquipment);
				competitionView.SetSelected(false);
				competitionModel.RemainingTime
					.Subscribe(timeLeft => competitionView.SetRemainingTime(TimeUtil.UsageTimeToString((float) timeLeft)))
					.AddTo(_competitionsDisposables);
				competitionView.OnSelected()
					.Subscribe(_ => _selectedCompetition.Value = competitionModel)
					.AddTo(_competitionsDisposables);
			}
			// Counts rows that are unlocked and unoccupied: for example, 3 unlocked with 1
			// occupied shows "2".
			_viewPresenter.SetAvailableTournaments(_competitionModels.Count(c => c.HasEquipment && !c.HasRegularCompeting).ToString());

			_regularCustomersDisposables.Clear();
			_viewPresenter.DisableAllRegularCustomerViews();
			for (var i = 0; i < _regularCustomerModels.Length; i++)
			{
				var regularModel = _regularCustomerModels[i];
				var regularView = _viewPresenter.GetRegularCustomerViewAt(i);
				regularView.SetName(regularModel.Name);
				regularModel.Portrait.Subscribe(regularView.SetPortrait).AddTo(_regularCustomersDisposables);
				regularModel.Strength.Subscribe(value => regularView.SetStrength(value.ToString())).AddTo(_regularCustomersDisposables);
				regularModel.Speed.Subscribe(value => regularView.SetSpeed(value.ToString())).AddTo(_regularCustomersDisposables);
				regularModel.Beauty.Subscribe(value => regularView.SetBeauty(value.ToString())).AddTo(_regularCustomersDisposables);
				regularModel.Injured.Subscribe(injured =>
				{
					regularView.SetInjured(injured);
					regularView.SetGrayedOut(injured);
				}).AddTo(_regularCustomersDisposables);
				// Rows are highlighted by name rather than by reference because regular models are
				// regenerated; the current selection is pushed at once on subscribe.
				_selectedRegular
					.Subscribe(selected => regularView.SetSelected(selected != null && selected.Name == regularModel.Name))
					.AddTo(_regularCustomersDisposables);
				regularView.OnClicked()
					.Subscribe(_ => _selectedRegular.Value = regularModel)
					.AddTo(_regularCustomersDisposables);
			}

			// For example, a stored index of 2 reselects row 2 when 4 rows exist, but gives null
			// when only 2 remain. A new instance always differs from the old one, so the selection
			// subscribers run again.
			var previousIndex = _selectedCompetitionIndex;
			_selectedCompetition.Value = previousIndex >= 0 && previousIndex < _competitionModels.Length ? _competitionModels[previousIndex] : null;
		}

		private void SelectCompetition(CompetitionModel competitionModel)
		{
			ICompetitionViewPresenter competitionViewPresenter = null;
			if (competitionModel != null)
			{
				// The index saved here is what UpdateCompetitions restores; a null selection
				// leaves the saved index as it was.
				var competitionIndex = Array.IndexOf(_competitionModels, competitionModel);
				competitionViewPresenter = _viewPresenter.GetCompetitionViewAt(competitionIndex);
				competitionViewPresenter.SetSelected(true);
				_viewPresenter.CompetitionsScrollToIndex(competitionIndex);
				_selectedCompetitionIndex = competitionIndex;
			}
			// With a null selection no row matches the skip check, so every row loses its
			// highlight.
			for (var i = 0; i < _competitionModels.Length; i++)
			{
				var presenter = _viewPresenter.GetCompetitionViewAt(i);
				if (presenter == competitionViewPresenter)
				{
					continue;
				}
				presenter.SetSelected(false);
			}
		}

		private void SelectRegular(IRegularCustomerModel regularModel)
		{
			var selectedRegularViewPresenter = _viewPresenter.SelectedRegularViewPresenter;
			// Clearing first stops the previous regular's properties from updating the panel.
			_selectedRegularDisposables.Clear();
			if (regularModel != null)
			{
				selectedRegularViewPresenter.SetName(regularModel.Name);
				regularModel.Portrait.Subscribe(sprite => _viewPresenter.SetSelectedRegularPortrait(sprite)).AddTo(_selectedRegularDisposables);
				// Only the competing case sets PLAY here; JOIN for a free regular comes from the
				// CombineLatest handler or from the null branch below.
				regularModel.IsInCompetition.Subscribe(isIn =>
				{
					if (isIn)
					{
						_viewPresenter.SetSelectedRegularButtonText("PLAY");
						UpdatePurchasedAttemptButton(regularModel.PurchasedAttempts.Value); 
					}
				}).AddTo(_selectedRegularDisposables);
				regularModel.PlayAttempts.Subscribe(playAttempts => { _viewPresenter.SetSelectedRegularPlayAttempts(playAttempts.ToString()); }).AddTo(_selectedRegularDisposables);
				// The buy button stays hidden while the regular is not competing; once competing,
				// its price and visibility follow the purchased count.
				regularModel.PurchasedAttempts.Subscribe(purchasedAttempts =>
				{
					if (!regularModel.IsInCompetition.Value)
					{
						_viewPresenter.SetBuyAttemptsButtonActive(false); 
						return;
					}
					UpdatePurchasedAttemptButton(purchasedAttempts);
				}).AddTo(_selectedRegularDisposables);
				regularModel.CanPlayMinigame.Subscribe(canPlay => { _viewPresenter.SetJoinPlayButtonInteractable(canPlay); }).AddTo(_selectedRegularDisposables);
			}
			else
			{
				_viewPresenter.SetSelectedRegularButtonText("JOIN");
				_viewPresenter.SetJoinPlayButtonInteractable(false);
				_viewPresenter.SetBuyAttemptsButtonActive(false);
			}
		}

		/// <summary>
		/// The second argument is true once an attempt has been bought, which is when pricing moves
		/// to gems. The button shows while fewer than 3 are bought, so at 3 it hides.
		/// </summary>
		private void UpdatePurchasedAttemptButton(int purchasedAttempts)
		{
			var cost = GetPurchasedAttemptsPrice(purchasedAttempts);
			_viewPresenter.SetAttemptPrice(cost, purchasedAttempts > 0);
			_viewPresenter.SetBuyAttemptsButtonActive(purchasedAttempts < 3);
		}
		

		/// <summary>
		/// For example, with ExperienceNeeded 1000, divider 10 and addition 5, the first attempt
		/// costs 1000 / 10 + 5 = 105, using integer division. Three or more purchases give 0.
		/// </summary>
		private int GetPurchasedAttemptsPrice(int purchasedAttempts)
		{
			switch (purchasedAttempts)
			{
				case 0:
					return (_levelXP.ExperienceNeeded / _settings.FirstPlayAttemptDivider) + _settings.FirstPlayAttemptAddition;
				case 1:
					return _settings.SecondPlayAttemptGemsCost;
				case 2:
					return _settings.ThirdPlayAttemptGemsCost;
				default:
					return 0;
			}
		}
	}
}

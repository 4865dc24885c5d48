/*
 * Runs the window where the player hires and retires regular customers. Each time the window
 * opens, the model list is rebuilt from the current regulars plus one generated offer per shop ID.
 * LoadRegulars then binds each model to the item view at the same index, keeping its level,
 * currency and button subscriptions in _disposables. Purchases and retirements change _models and
 * call LoadRegulars again, which drops the old subscriptions first. Names of unhired offers are
 * collected while binding and released through the name service when the window closes.
 */
using System.Collections.Generic;
using MVC;
using UniRx;

namespace RegularShopWidget
{
	public class RegularShopController : IRegularShopController
	{
		private readonly IRegularShopViewPresenter _viewPresenter;
		private readonly IWindowService _windowService;
		private readonly ILevelXPService _levelXPService;
		private readonly INameService _nameService;
		private readonly IVisitDirectorService _visitDirector;
		private readonly IAscensionService _ascensionService;
		private readonly ICoinsService _coinService;
		private readonly IGemsService _gemsService;
		private readonly IAnalyticsService _analytics;

		private readonly CompositeDisposable _disposables;
		
		private readonly PlayerCloudData _playerCloudState;
		
		private readonly IRegularShopModelRepository _modelRepo;
		
		/// <summary>
		/// Display names of offers not yet hired. LoadRegulars adds them, a purchase removes the
		/// bought name, and every name still here is passed to UnreserveName when the window
		/// closes.
		/// </summary>
		private readonly List<string> _unreserveNameOnClose;
		/// <summary>
		/// Ordered models shown in the window, where position i is bound to item view i, so
		/// inserting or removing a model shifts every later item by one slot.
		/// </summary>
		private readonly List<RegularShopModel> _models;
		
		/// <summary>
		/// Read through the saved player data on each access, so retired names added through it go
		/// into that save data's list.
		/// </summary>
		private RegularShopControllerState State
		{
			get { return _playerCloudState.SaveGame.RegularShopControllerState; }
		}
		
		public ReactiveProperty<bool> IsOpened { get; private set; }

		public RegularShopController(IRegularShopViewPresenter regularShopViewPresenter, IRegularShopModelRepository modelRepo)
		{
			_viewPresenter = regularShopViewPresenter;
			_modelRepo = modelRepo;

			_models = new List<RegularShopModel>();
			
			ServiceLocator serviceLocator = Singleton<ServiceLocator>.Instance;

			_nameService = serviceLocator.GetService<INameService>();
			_visitDirector = serviceLocator.GetService<IVisitDirectorService>();
			_ascensionService = serviceLocator.GetService<IAscensionService>();
			_levelXPService = serviceLocator.GetService<ILevelXPService>();
			_coinService = serviceLocator.GetService<ICoinsService>();
			_gemsService = serviceLocator.GetService<IGemsService>();
			_windowService = serviceLocator.GetService<IWindowService>();
			_analytics = serviceLocator.GetService<IAnalyticsService>();
			_playerCloudState = serviceLocator.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();

			_unreserveNameOnClose = new List<string>();
			_disposables = new CompositeDisposable();

			IsOpened = new ReactiveProperty<bool>();

			_windowService.Register(WindowType.RegularShop, IsOpened);

			_viewPresenter
				.OnCloseButtonClicked()
				.Subscribe(_ => { IsOpened.Value = false; })
				.AddTo(_viewPresenter);

			IsOpened
				.Subscribe(open =>
				{
					_viewPresenter.Open(open);

					if (open)
					{
						_models.Clear();
						
						_models.AddRange(_modelRepo.GenerateExistingRegularsModels(_visitDirector.RegularCustomers));

						// Shop IDs run from "1" to "7" when there are no regular customers,
						// otherwise from "2" to "7". With any regulars present, the list is
						// therefore their models followed by six offers.
						for (int shopId = _visitDirector.RegularCustomers.Count == 0 ? 1 : 2; shopId < 8; shopId++)
						{
							var id = shopId.ToString();
							
							RegularShopModel model = _modelRepo.GenerateModelForShopId(id, State.RetiredRegularNames);

							_models.Add(model);
						}

						LoadRegulars();
					}
					else
					{
						// Drops every per-item subscription, so a closed window's items stop
						// reacting to level, currency and button streams.
						_disposables.Clear();
						
						_unreserveNameOnClose.ForEach(name =>
						{
							_nameService.UnreserveName(name);
						});
			
						_unreserveNameOnClose.Clear();
					}
				})
				.AddTo(_viewPresenter);
		}

		/// <summary>
		/// Runs as the purchase service's success callback. The bought name leaves the unreserve
		/// list so it stays reserved after close. For any ID other than "1", a fresh offer with the
		/// same ID is inserted right after the hired model, so that shop slot keeps an offer; ID
		/// "1" gets no replacement.
		/// </summary>
		private void PurchaseModel(RegularShopModel model)
		{
			_unreserveNameOnClose.Remove(model.DisplayName);

			SpawnRegularFromModel(model);

			model.IsHired = true;

			if (model.ID != "1")
			{
				int index = _models.IndexOf(model);
				RegularShopModel newModel = _modelRepo.GenerateModelForShopId(model.ID, State.RetiredRegularNames);
				_models.Insert(index + 1, newModel);
			}
			
			_analytics.TrackRegularCustomerPurchase(model.Stars);

			LoadRegulars();
		}

		private void SpawnRegularFromModel(RegularShopModel model)
		{
			RegularCustomer regularCustomer = _visitDirector.SpawnSpecificRegular(model.DisplayName, model.CustomerSex, 
				model.RegularStats, new RegularMetaData{ID = model.ID, IsVIP = model.IsVIP, Stars = model.Stars}, 
				_ascensionService.GetCustomerStamina(0).Type, model.CharVisualData);
			
			// A regular bought from shop ID "1" starts one XP short of its next strength level
			// target.
			if (model.ID == "1")
			{
				regularCustomer.Stats.StrengthXP = regularCustomer.Stats.GetLevelTarget(StatName.Strength) - 1;
			}
		}

		/// <summary>
		/// Rebinds every model to its view item from scratch. Clearing _disposables first keeps
		/// repeated calls from stacking subscriptions on level, currency and buttons.
		/// </summary>
		private void LoadRegulars()
		{
			_disposables.Clear();
			_viewPresenter.DisableAllItemViewPresenters();

			var locator = Singleton<ServiceLocator>.Instance;
			var iconSettings = locator.GetService<ISettingsService>().Load<IconSettings>();
			var allowRetireFirstRegularLevel = locator.GetService<ISettingsService>().Load<VisitDirectorSettings>().AllowRetireFirstRegularLevel;
			var photoStudio = locator.GetService<IPhotoStudioService>();

			for (int i = 0; i < _models.Count; i++)
			{
				RegularShopModel model = _models[i];
				IRegularItemViewPresenter item = _viewPresenter.GetRegularItemViewPresenterAt(i);

				// Hired models are never added, and the Contains check stops a rebind from adding
				// the same name twice.
				if (!model.IsHired && !_unreserveNameOnClose.Contains(model.DisplayName))
				{
					_unreserveNameOnClose.Add(model.DisplayName);
				}

				item.SetActive(true);
				item.SetDisplayName(model.DisplayName);
				item.SetStars(model.Stars);
				item.SetVip(model.IsVIP);
				item.SetCost(CurrencyFormatter.CurrencyToString(model.Cost));
				item.SetCostIcon(iconSettings.GetIcon(model.IsVIP ? IconType.HardCurrency : IconType.Coins), model.IsVIP);
				item.SetHired(model.IsHired, model.IsVIP);

				// Once fetched, the portrait is cached on the model, so later rebinds skip the
				// photo studio request.
				if (model.Portrait != null)
				{
					item.SetIcon(model.Portrait);
				}
				else
				{
					photoStudio.GetSpriteFor(model.CharVisualData, model.CustomerSex, model.DisplayName).Subscribe(portrait =>
					{
						model.Portrait = portrait;
						item.SetIcon(portrait);
					}).AddTo(_disposables);
				}

				// Hired items are unlocked, and their button works except for ID "1" below
				// AllowRetireFirstRegularLevel. Unhired items below LevelUnlock are disabled; e.g.
				// LevelUnlock 5 at level 3 shows "LEVEL 5".
				_levelXPService.Level.Subscribe(level =>
				{
					if (model.IsHired)
					{
						item.SetUnlocked();
						item.EnableButton(model.ID != "1" || level >= allowRetireFirstRegularLevel);
					}
					else if (level < model.LevelUnlock)
					{
						item.SetLocked(string.Format("LEVEL {0}", model.LevelUnlock));
						item.EnableButton(false);
					}
					else
					{
						item.SetUnlocked();
						item.EnableButton(true);
					}
				}).AddTo(_disposables);

				// VIP models are priced in gems and the rest in coins, matching the cost icon
				// chosen above.
				if (model.IsVIP)
				{
					_gemsService.Gems.Subscribe(gems => item.SetHasCurrency(gems >= model.Cost, true)).AddTo(_disposables);
				}
				else
				{
					_coinService.Coins.Subscribe(coins => item.SetHasCurrency(coins >= model.Cost, false)).AddTo(_disposables);
				}

				// One button does both jobs: it retires a hired model, or else starts a purchase
				// whose success callback runs PurchaseModel.
				item.OnAttractRetireButtonClicked().Subscribe(_ =>
				{
					if (model.IsHired)
					{
						RetireModel(model);
					}
					else
					{
						locator.GetService<IPurchaseService>().Purchase(model.IsVIP ? PurchaseType.Gems : PurchaseType.Coins, model.Cost,
							() => PurchaseModel(model), "regular", model.ID, "regularShop");
					}
				}).AddTo(_disposables);
			}
		}

		/// <summary>
		/// The retired name goes into the saved list that later offer generation receives. The
		/// model leaves _models, so every later item moves up one slot.
		/// </summary>
		private void RetireModel(RegularShopModel model)
		{
			_visitDirector.RetireRegular(model.DisplayName);
			State.RetiredRegularNames.Add(model.DisplayName);
			_models.Remove(model);
			_analytics.TrackRegularRetire(model.Stars);

			LoadRegulars();
		}

		/// <summary>
		/// _models stays empty until the window first opens, so calling this before then fails on
		/// the list indexer.
		/// </summary>
		public string GetFirstRegularName()
		{
			return _models[0].DisplayName;
		}
	}
}

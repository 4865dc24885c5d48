using System.Collections.Generic;
using MVC;
using UniRx;

namespace RegularShopWidget
{
	public partial class RegularShopController : IRegularShopController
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
		
		private readonly List<string> _unreserveNameOnClose;
		private readonly List<RegularShopModel> _models;
		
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
			
			if (model.ID == "1")
			{
				regularCustomer.Stats.StrengthXP = regularCustomer.Stats.GetLevelTarget(StatName.Strength) - 1;
			}
		}

		public string GetFirstRegularName()
		{
			return _models[0].DisplayName;
		}
	}
}

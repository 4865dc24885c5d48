/*
 * Drives the headhunter window, where the player hires staff. Opening the window costs coins,
 * derived from the experience needed and an upgrade divisor; a successful purchase sets the
 * registered IsOpened flag. That flag refreshes hired contracts, opens the window and rolls one
 * random candidate per staff type. Staff item controllers are pooled by slot, with hired staff
 * first and candidates after them, and their buttons route to hiring, dismissal and purchase
 * flows. Contract costs depend on player level, contracts bought through this controller and
 * upgrades. They are recomputed on each level change and each hire.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MVC;
using UniRx;
using CurrencyWidget;

namespace HeadhunterWidget
{
	public class HeadhunterController: IHeadHunterController
	{
		private IConfirmationDialogBoxController _confirmationDialogBoxController;
		
		private IHeadhunterViewPresenter _viewPresenter;
		private IFreeContractViewPresenter _freeContractViewPresenter;
		private readonly IStaffService _staff;
		private readonly ILevelXPService _levelXP;
		private readonly ICoinsService _coinService;
		private readonly HeadhunterSettings _headhunterSettings;
		private readonly IEvolvableTracker _evolvableTracker;
		private readonly INameService _nameService;
		private readonly IConsumableTracker _consumableTracker;
		private readonly IWindowService _windowService;
		private readonly IPurchaseService _purchaseService;
		private HeadhunterLevelData _currentHeadhunterData;
		/// <summary>
		/// Percent chances keyed by star level 2 to 5, rebuilt on each level change and read by
		/// RollStarValue.
		/// </summary>
		private Dictionary<int, int> _currentStaffOdds;
		private ReactiveProperty<StaffHireOptions> _currentlySelectedHireOptions;
		private List<HeadhunterLevelData> _headhunterData;
		private List<StaffData> _staffData;
		/// <summary>
		/// Candidates rolled by LoadStaff, one per staff type; their names stay reserved until the
		/// window closes or the candidate is hired.
		/// </summary>
		private Dictionary<StaffType, StaffHireOptions> _newStaffData;
		/// <summary>
		/// Current contracts rebuilt by UpdateContracts; being keyed by type, it holds at most one
		/// hired member per type.
		/// </summary>
		private Dictionary<StaffType, StaffHireOptions> _hiredStaffData;
		private List<IStaffItemController> _staffItemControllers;
		private Dictionary<StaffType, string> _staffDescriptions;

		private int _costToOpen;
		/// <summary>
		/// Starts at zero for each controller instance and raises every later contract cost.
		/// </summary>
		private int _contractsBought;
		
		/// <summary>
		/// Resolved from the service locator on first access rather than in the constructor, then
		/// cached.
		/// </summary>
		private IConfirmationDialogBoxController ConfirmationDialogBoxController
		{
			get
			{
				if(_confirmationDialogBoxController == null)
				{
					_confirmationDialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>();
				}

				return _confirmationDialogBoxController;
			}
		}
		
		public HeadhunterController(IHeadhunterViewPresenter viewPresenter, IFreeContractViewPresenter freeContractViewPresenter)
		{
			_viewPresenter = viewPresenter;
			_freeContractViewPresenter = freeContractViewPresenter;
			// Both windows start hidden, whatever state the view was saved in.
			viewPresenter.CloseMainWindow();
			viewPresenter.HideConfirmDialog();
			_newStaffData = new Dictionary<StaffType, StaffHireOptions>();
			_hiredStaffData = new Dictionary<StaffType, StaffHireOptions>();
			_staffItemControllers = new List<IStaffItemController>();
			_currentlySelectedHireOptions = new ReactiveProperty<StaffHireOptions>();
			var serviceLocator = Singleton<ServiceLocator>.Instance;
			_staff = serviceLocator.GetService<IStaffService>();
			_levelXP = serviceLocator.GetService<ILevelXPService>();
			_coinService = serviceLocator.GetService<ICoinsService>();
			_evolvableTracker = serviceLocator.GetService<IEvolvableTracker>();
			_nameService = serviceLocator.GetService<INameService>();
			_consumableTracker = serviceLocator.GetService<IConsumableTracker>();
			_windowService = serviceLocator.GetService<IWindowService>();
			var settingsService = serviceLocator.GetService<ISettingsService>();
			_headhunterSettings = settingsService.Load<HeadhunterSettings>();
			_purchaseService = serviceLocator.GetService<IPurchaseService>();
			IsOpened = new ReactiveProperty<bool>();
			IsDialogOpened = new ReactiveProperty<bool>();
			
			_windowService
				.Register(WindowType.Headhunter, IsOpened);
			
			_windowService
				.Register(WindowType.HeadhunterDialog, IsDialogOpened);
			
			IsOpened
				.Subscribe(open =>
				{
					if (open)
					{
						OpenHeadhunterWindow();
					}
					else
					{
						CloseHeadhunterWindow();
					}
				})
				.AddTo(_viewPresenter);
			
			IsDialogOpened
				.Subscribe(open =>
				{
					if(open)
					{
						_viewPresenter.OpenConfirmationDialog();
					}
					else
					{
						_viewPresenter.HideConfirmDialog();
					}
				})
				.AddTo(_viewPresenter);
			
			_headhunterData = settingsService.GetHeadhunterData();
			_staffData = settingsService.GetStaffData();
			_staffDescriptions = new Dictionary<StaffType, string>();
			// Dictionary.Add throws on a repeated key, so the staff data must list each staff type
			// once.
			foreach(StaffData data in _staffData)
			{
				_staffDescriptions.Add(data.Type, data.Effect);
			}
			
			// Passing false skips an emission on subscribe; the free-contract counts and hired
			// list refresh whenever awarded contracts are added or used.
			_staff.AwardedContracts
				.ObserveCountChanged(false)
				.Subscribe(_ =>
				{
					UpdateContracts();
				})
				.AddTo(_viewPresenter);
			
			_levelXP.Level
				.StartWith()
				.Subscribe(OnLevelChanged)
				.AddTo(_viewPresenter);
			
			_coinService.Coins
				.Subscribe(coins =>
				{
					// The confirm text colour reflects whether the open cost is affordable: cost
					// 25 with 25 coins counts as affordable.
					_viewPresenter.SetConfirmButtonTextColor(_costToOpen <= coins);
				})
				.AddTo(_viewPresenter);
			
			_viewPresenter
				.ConfirmOpenButtonClicked
				.Subscribe(_ =>
				{
					OnOpenWidgetButtonClicked();
				})
				.AddTo(_viewPresenter);
			
			_viewPresenter
				.CancelOpenButtonClicked
				.Subscribe(_ =>
				{
					IsDialogOpened.Value = false;
				})
				.AddTo(_viewPresenter);
			
			_viewPresenter
				.OnCloseButtonClicked()
				.Subscribe(_ =>
				{
					IsOpened.Value = false;
				})
				.AddTo(_viewPresenter);

			_viewPresenter
				.CloseActiveItemButtonClicked
				.Subscribe(_ =>
				{ 
					CloseAllItems();
				})
				.AddTo(_viewPresenter);
			
			// Scrolling collapses any open item so its options panel does not drift with the list.
			_viewPresenter
				.OnScroll
				.Subscribe(_ => { CloseAllItems(); })
				.AddTo(_viewPresenter);
		}

		public ReactiveProperty<StaffHireOptions> ActiveItem => _currentlySelectedHireOptions;

		public ReactiveProperty<bool> IsOpened { get; set; }

		public ReactiveProperty<bool> IsDialogOpened { get; set; }

		/// <summary>
		/// Setting IsOpened runs OpenHeadhunterWindow through the subscription and fills the slots;
		/// the index must be below the slot count. If the window is already open, no reload
		/// happens.
		/// </summary>
		public void OpenHeadhunterItemOptionAt(int index)
		{
			IsOpened.Value = true;
			ShowItemHireOptions(_staffItemControllers[index]);
		}

		private void OnLevelChanged(int playerLevel)
		{
			// Expects an entry for the player's level in the headhunter data.
			_currentHeadhunterData = _headhunterData.FirstOrDefault(d => d.Level == playerLevel);
			_currentStaffOdds = new Dictionary<int, int>
			{
				{5, _currentHeadhunterData.Odds5Star},
				{4, _currentHeadhunterData.Odds4Star},
				{3, _currentHeadhunterData.Odds3Star},
				{2, _currentHeadhunterData.Odds2Star}
			};
			UpdateContractCosts();
			CalculateCostToOpen();
			_viewPresenter.SetConfirmOpenText(_costToOpen);
			_viewPresenter.SetConfirmButtonTextColor(_costToOpen <= _coinService.Coins.Value);
		}

		private void CloseHeadhunterWindow()
		{
			// Only unhired candidates remain here, because hiring removes an entry, so hired staff
			// keep their names reserved.
			foreach (KeyValuePair<StaffType, StaffHireOptions> keyValuePair in _newStaffData)
			{
				_nameService.UnreserveName(keyValuePair.Value.Name);
			}
			
			_viewPresenter.CloseMainWindow();
			// Clearing is required before the next LoadStaff, whose Add calls would otherwise
			// throw on existing types.
			_newStaffData.Clear();
		}

		private void OnOpenWidgetButtonClicked()
		{
			Action action = () =>
			{
				IsOpened.Value = true;
			};
			
			// The window opens only through the callback, so nothing opens unless the purchase
			// service invokes it.
			_purchaseService.Purchase(
				_costToOpen,
				0,
				action,
				"headHunterUse",
				"other",
				"headhunterDialog");
		}

		private void OpenHeadhunterWindow()
		{
			UpdateContracts();
			_viewPresenter.OpenMainWindow();
			LoadStaff();
		}

		private void CalculateCostToOpen()
		{
			var divisor = _evolvableTracker.GetEvolvable<HeadhunterCostUpgrade>().GetCostDivisor();

			if (divisor == 0)
			{
				throw new UnityException("Attempting Division by 0");
			}

			// Integer division: 250 experience needed with divisor 10 costs 25; 5 with divisor 10
			// gives 0, which the clamp below raises to 1.
			_costToOpen = _levelXP.ExperienceNeeded / divisor;
			if (_costToOpen < 1)
			{
				_costToOpen = 1;
			}
		}

		private void UpdateContracts()
		{
			var photoStudioService = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();
			_freeContractViewPresenter.UpdateAwardedContracts(_staff.GetAwardedContracts(ContractLength.Day), 
				_staff.GetAwardedContracts(ContractLength.Week), 
				_staff.GetAwardedContracts(ContractLength.Month));
			var contracts = _staff.StaffContracts.ToArray();
			
			// Rebuilt from scratch on each call. Hired entries carry a zeroed cost array, since
			// their costs are not shown.
			_hiredStaffData.Clear();

			for (int i = 0; i < contracts.Length; i++)
			{
				var contract = contracts[i];
				// Add throws if two contracts share a staff type.
				_hiredStaffData.Add(contract.StaffType,
					new StaffHireOptions
					{
						Type = contract.StaffType,
						ContractCosts = new int[3],
						Sex = contract.Sex,
						StarLevel = contract.StarLevel,
						Name = contract.Name,
						Value = contract.Value,
						CharacterVisualData = contract.CharacterVisualData,
						Portrait = photoStudioService.GetSpriteFor(contract.CharacterVisualData, contract.Sex, contract.Name)
					});
			}
		}

		private int RollStarValue()
		{
			// Tries star levels from the upgrade maximum down to 2, each with its own roll. With
			// maximum 3, 3-star odds 10 and 2-star odds 30, the chances are 10% for 3 stars, 27%
			// for 2 stars and 63% for 1 star. A maximum above 5 has no odds entry, and the lookup
			// would throw.
			for (int i = _evolvableTracker.GetEvolvable<HeadhunterStarUpgrade>().GetMaxStarLevel(); i >= 2; i--)
			{
				if (UnityEngine.Random.Range(0, 100) < _currentStaffOdds[i])
				{
					return i;
				}
			}

			return 1;
		}

		private IStaffItemController GetControllerAt(int index)
		{
			// The pool grows by one slot per call, so slots must be requested in order from zero,
			// as LoadStaff does.
			if (index >= _staffItemControllers.Count)
			{
				_staffItemControllers.Add(InstantiateController(index));
			}
			
			return _staffItemControllers[index];
		}

		private IStaffItemController InstantiateController(int index)
		{
			var viewPresenter = _viewPresenter.GetItemAt(index);
			// Each lambda captures this controller, so every button acts on its own slot. The
			// subscriptions end with the main view presenter.
			var controller = new StaffItemController(viewPresenter);
			viewPresenter.HireButtonClicked
				.Subscribe(_ =>
				{
					OnControllerHireButtonClicked(controller);
				})
				.AddTo(_viewPresenter);
			viewPresenter.DayButtonClicked
				.Subscribe(_ =>
				{
					OnControllerContractButtonClicked(controller, ContractLength.Day);
				})
				.AddTo(_viewPresenter);
			viewPresenter.WeekButtonClicked
				.Subscribe(_ =>
				{
					OnControllerContractButtonClicked(controller, ContractLength.Week);
				})
				.AddTo(_viewPresenter);
			viewPresenter.MonthButtonClicked
				.Subscribe(_ =>
				{
					OnControllerContractButtonClicked(controller, ContractLength.Month);
				})
				.AddTo(_viewPresenter);
			return controller;
		}

		private void OnControllerHireButtonClicked(IStaffItemController controller)
		{
			// A hired slot's button asks to dismiss; an unhired slot's button opens its contract
			// options.
			if (controller.IsHired)
			{
				ConfirmationDialogBoxController.ShowPopup("Confirm staff dismissal?",
					"Are you sure you want to dismiss " + controller.GetHireOptions().Name + "?",
					() =>{
						DismissStaff(controller);
					});
			}
			else
			{
				ShowItemHireOptions(controller);
			}
		}

		private void ShowItemHireOptions(IStaffItemController controller)
		{
			// Only one item's options are open at a time, and the selection is published through
			// ActiveItem.
			CloseAllItems();
			controller.OpenOptions(true);
			_currentlySelectedHireOptions.Value = controller.GetHireOptions();
		}

		private void OnControllerContractButtonClicked(IStaffItemController controller, ContractLength contractLength)
		{
			// The cast indexes the three-element cost array built by CalculateContractCosts,
			// holding base, base×10 and base×100.
			int cost = controller.ContractCosts[(int)contractLength];
			Action action = () =>
			{
				HireStaffMember(controller, contractLength);
			};
			// A free awarded contract of this length hires at once; otherwise the hire becomes the
			// callback of the purchase step.
			if(_staff.GetAwardedContracts(contractLength) > 0)
			{
				action.Invoke();
			}
			else
			{
				_purchaseService.PurchasePreStep(cost, 0, action, "headhunter");
			}
		}

		private void HireStaffMember(IStaffItemController controller, ContractLength contractLength)
		{
			// The bought count is raised before costs are recomputed, so the new prices already
			// include this contract. Removing the candidate keeps its name reserved when the
			// window closes.
			Action hire = () =>
			{
				IncreaseContractsBought(contractLength);
				controller.Hire(contractLength);
				UpdateContractCosts();
				_newStaffData.Remove(controller.StaffType);
			};
			
			// Each type may hold one hired member, so a second hire of that type must first
			// dismiss the current one after confirmation.
			if (_hiredStaffData.ContainsKey(controller.StaffType))
			{
				StaffType replacedStaffType = controller.StaffType;

				ConfirmationDialogBoxController.ShowPopup("Confirm staff replacement?",
					"You already have a staff member in that position. Are you sure you want to replace them?",
					() =>
					{
						// The type is copied before the popup, and the lookup matches only a hired
						// slot of that type.
						DismissStaff(_staffItemControllers.FirstOrDefault(c => c.StaffType == replacedStaffType && c.IsHired));
						hire.Invoke();
					});
			}
			else
			{
				hire.Invoke();
			}
		}

		private void IncreaseContractsBought(ContractLength contractLength)
		{
			// A length with an awarded contract counts as free and does not raise later costs.
			if (_staff.AwardedContracts.Contains(contractLength))
			{
				return;
			}

			_contractsBought++;
		}

		private void DismissStaff(IStaffItemController controller)
		{
			controller.Dismiss();
			// Once removed, the next hire of this type skips the replacement prompt.
			_hiredStaffData.Remove(controller.StaffType);
		}

		private void UpdateContractCosts()
		{
			var costs = CalculateContractCosts();
			foreach (IStaffItemController controller in _staffItemControllers)
			{
				// Every controller receives the same array instance.
				controller.ContractCosts = costs;
				controller.UpdateCostAndFreeContracts(_coinService.Coins.Value);
			}
		}

		private void CloseAllItems()
		{
			// The count is read once before the loop.
			for (int count = _staffItemControllers.Count, i = 0; i < count; i++)
			{
				_staffItemControllers[i].OpenOptions(false);
			}

			// Null means no item is selected.
			_currentlySelectedHireOptions.Value = null;
		}

		private void LoadStaff()
		{
			var photoStudioService = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();
			
			int staffSlot = 0;

			// Hired staff fill the first slots, then one candidate per staff type follows. Three
			// hired members and six types use slots 0 to 8.
			foreach (KeyValuePair<StaffType, StaffHireOptions> pair in _hiredStaffData)
			{
				IStaffItemController controller = GetControllerAt(staffSlot++);
				controller.InitItem(pair.Value, _staffDescriptions[pair.Value.Type], true);
			}

			foreach (StaffData staffData in _staffData)
			{
				int starValue = RollStarValue();

				// The integer Random.Range excludes its upper bound, so this yields 0 or 1 only.
				var sex = (CustomerSex) UnityEngine.Random.Range(0, 2);
				var contractCosts = CalculateContractCosts();
				string name = _nameService.GenerateName(sex);
				// Released in CloseHeadhunterWindow unless this candidate is hired first.
				_nameService.ReserveName(name);
				CharacterVisualData characterVisualData = CharacterVisualData.GenerateNewCharacterVisualData(false, sex, true);
				
				// Body shape is reset for every candidate, and only personal trainers become
				// athletic.
				characterVisualData.BodyShape = BodyShapes.Normal;
				
				if (staffData.Type == StaffType.Barista || staffData.Type == StaffType.Janitor)
				{
					characterVisualData.UsesApronOutfit = true;
				}
				
				if (staffData.Type == StaffType.Masseuse || staffData.Type == StaffType.Receptionist)
				{
					characterVisualData.UsesStaffOutfit = true;
				}

				if (staffData.Type == StaffType.PersonalTrainer)
				{
					characterVisualData.UsesTrainerOutfit = true;
					characterVisualData.BodyShape = BodyShapes.Athletic;
				}

				StaffHireOptions staffHireOptions = new StaffHireOptions
				{
					Name = name,
					Type = staffData.Type,
					Sex = sex,
					StarLevel = starValue,
					Value = staffData.GetValueForStar(starValue),
					ContractCosts = contractCosts,
					Portrait = photoStudioService.GetSpriteFor(characterVisualData, sex, name),
					CharacterVisualData = characterVisualData
				};
				
				_newStaffData.Add(staffData.Type, staffHireOptions);
				
				IStaffItemController controller = GetControllerAt(staffSlot++);
				controller.InitItem(staffHireOptions, _staffDescriptions[staffHireOptions.Type], false);
			}
		}

		private int[] CalculateContractCosts()
		{
			var contractUpgrade = _evolvableTracker.GetEvolvable<HeadhunterContractUpgrade>();
			
			var divisor = contractUpgrade.GetDivisor();
			
			if (divisor == 0)
			{
				throw new UnityException("Attempting Division by 0");
			}
			
			var multiplier = contractUpgrade.GetMultiplier();

			int level = _levelXP.Level.Value;
			
			// Levels below 5 are priced as level 5.
			if (level < 5)
			{
				level = 5;
			}

			// Example: level 10, LevelCostMultiplier 20, divisor 2, 4 contracts bought, multiplier
			// 1, BoughtContractsDivisor 4 gives 100 × (1 + 1) = 200.
			int baseCost = (int)((level * _headhunterSettings.LevelCostMultiplier / divisor)
			                       * (1f + _contractsBought * multiplier / _headhunterSettings.BoughtContractsDivisor));

			// An active InternshipDays consumable scales the base cost before the three tiers are
			// derived.
			if(_consumableTracker.ChosenConsumableType.Value == ConsumableType.InternshipDays)
			{
				baseCost = (int)(baseCost * (_consumableTracker.GetChosenConsumable() as InternshipDays).GetStaffHiringModifier());
			}

			// The 200 base from the example yields contracts of 200, 2000 and 20000.
			return new int[]{ baseCost, baseCost * 10, baseCost * 100 };
		}
	}
}

/*
 * Tracks a highlight state for every shop item and turns those states into notification dots for
 * each shop section, for the shop as a whole and for the player tasks window. Item states live in
 * a list held by the player's save game. Init loads that list, builds it from settings when it is
 * empty, then subscribes to level, medal, gym and task changes that update item states. Each
 * update recomputes the affected section's reactive state, any section change recomputes the
 * overall shop state, and that state is pushed through OnWindowTypeStateChange paired with its
 * window type. LateInit must run after Init, and Destroy ends every subscription.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DotHighlightService : IDotHighlightService, IService, IInitializable, ILateInitializable, IDestroyable
{
	public class State
	{
		public List<ShopDotHighlightData> ShopDotHighlightData;

		public State()
		{
			ShopDotHighlightData = new List<ShopDotHighlightData>();
		}
	}

	public List<ShopDotHighlightData> ShopDotHighlightData => _state.ShopDotHighlightData;

	public ReactiveProperty<DotHighlightState> EquipmentSectionState { get; private set; }

	public ReactiveProperty<DotHighlightState> FurnitureSectionState { get; private set; }

	public ReactiveProperty<DotHighlightState> DecorationSectionState { get; private set; }

	public ReactiveProperty<DotHighlightState> ManagerSectionState { get; private set; }

	private ReactiveProperty<DotHighlightState> ShopState { get; set; }

	private ILevelXPService _levelXPService;

	private IGymService _gym;

	private ISettingsService _settingsService;

	private IMedalsService _medalsService;

	private Quests.IPlayerTasksService _playerTasks;

	private State _state;

	private readonly ThemeSettings _theme;

	private readonly CompositeDisposable _disposables;

	private readonly Subject<Tuple<WindowType, DotHighlightState>> _windowTypeSubject;

	public DotHighlightService()
	{
		_windowTypeSubject = new Subject<Tuple<WindowType, DotHighlightState>>();
		_disposables = new CompositeDisposable();
		_theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
	}

	public void Init()
	{
		ServiceLocator serviceLocator = Singleton<ServiceLocator>.Instance;
		_levelXPService = serviceLocator.GetService<ILevelXPService>();
		_gym = serviceLocator.GetService<IGymService>();
		_settingsService = serviceLocator.GetService<ISettingsService>();
		_medalsService = serviceLocator.GetService<IMedalsService>();
		_playerTasks = serviceLocator.GetService<Quests.IPlayerTasksService>();
		// _state refers to the same object held by the loaded save game, so item changes made here
		// are made on that object.
		_state = serviceLocator.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame.DotHighlightServiceState;
		// An empty list means no states exist yet, so every item is built from settings, the gym
		// contents and the current level.
		if (_state.ShopDotHighlightData.Count == 0)
		{
			InitShopState();
		}
		EquipmentSectionState = new ReactiveProperty<DotHighlightState>();
		FurnitureSectionState = new ReactiveProperty<DotHighlightState>();
		DecorationSectionState = new ReactiveProperty<DotHighlightState>();
		ManagerSectionState = new ReactiveProperty<DotHighlightState>();
		ShopState = new ReactiveProperty<DotHighlightState>();
		// A change in any of the four section states recomputes the overall shop state; ShopState
		// then forwards it to window listeners.
		Observable.Merge(EquipmentSectionState, FurnitureSectionState, DecorationSectionState, ManagerSectionState).Subscribe(OnSectionStateChanged).AddTo(_disposables);
		ShopState.Subscribe(OnShopStateChanged).AddTo(_disposables);
		_levelXPService.Level.Subscribe(OnLevelChanged).AddTo(_disposables);
		// Only replacements of an existing medal count are observed, and OnMedalCountChanged then
		// keeps only increases.
		_medalsService.MedalsEarned.ObserveReplace().Subscribe(OnMedalCountChanged).AddTo(_disposables);
		_gym.AllEntities.ObserveAdd().Subscribe(OnGymItemAdded).AddTo(_disposables);
		_gym.AllEntities.ObserveRemove().Subscribe(OnGymItemRemoved).AddTo(_disposables);
		_playerTasks.OnTaskCompleted().Subscribe(OnTaskCompleted).AddTo(_disposables);
		_playerTasks.OnTaskRewardClaimed().Subscribe(OnRewardClaimed).AddTo(_disposables);
	}

	public void LateInit()
	{
		// ShopState changes already reach _windowTypeSubject, but a Subject keeps no last value,
		// so the current shop state is sent once more after initialisation.
		UpdateShopTuple(ShopState.Value);
	}

	public void Destroy()
	{
		_disposables.Dispose();
	}

	public IObservable<Tuple<WindowType, DotHighlightState>> OnWindowTypeStateChange()
	{
		return _windowTypeSubject;
	}

	public void ShopItemSeen(List<string> seenEntities, ShopWidget.ShopSection shopSection)
	{
		int count = seenEntities.Count;
		for (int i = 0; i < count; i++)
		{
			// Within the section, only the first entry with the seen name is changed, and only a
			// NotSeen entry moves to SeenNotPurchased; purchased or unavailable items keep their
			// state.
			ShopDotHighlightData[] sectionData = ShopDotHighlightData.Where((ShopDotHighlightData e) => e.ShopSection == shopSection).ToArray();
			foreach (ShopDotHighlightData shopDotHighlightData in sectionData)
			{
				if (shopDotHighlightData.EntityName == seenEntities[i])
				{
					if (shopDotHighlightData.State == DotHighlightState.NotSeen)
					{
						shopDotHighlightData.State = DotHighlightState.SeenNotPurchased;
					}
					break;
				}
			}
		}
		UpdateShopSectionState(shopSection);
	}

	public void SetHighlight(Image notificationDot, DotHighlightState state)
	{
		// NotSeen shows the dot in the theme's negative colour, SeenNotPurchased shows it in the
		// inactive colour, and every other state hides it.
		switch (state)
		{
		case DotHighlightState.NotSeen:
			notificationDot.gameObject.SetActive(true);
			notificationDot.color = _theme.NegativeColor;
			break;
		case DotHighlightState.SeenNotPurchased:
			notificationDot.gameObject.SetActive(true);
			notificationDot.color = _theme.InactiveColor;
			break;
		default:
			notificationDot.gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Sets only the first entry with that name and does not recompute the section states, so the
	/// dots reflect the change only at the next section update.
	/// </summary>
	public void UpdateShopHighlightStateOfSpecificItem(string itemName, DotHighlightState state)
	{
		int count = ShopDotHighlightData.Count;
		for (int i = 0; i < count; i++)
		{
			if (ShopDotHighlightData[i].EntityName == itemName)
			{
				ShopDotHighlightData[i].State = state;
				break;
			}
		}
	}

	public void OnNewMedalAvailable(Medal medal)
	{
		// Selects decorations tied to this medal whose unlock level has already been reached. A
		// decoration with no entry in the list maps to null and is skipped below.
		IEnumerable<ShopDotHighlightData> medalDecorations = (from decoration in _settingsService.GetDecorations()
			where decoration.Limitation.ToMedal() == medal && decoration.GetPurchasable().LevelUnlocked <= _levelXPService.Level.Value
			select decoration).Select((Decoration e) => _state.ShopDotHighlightData.FirstOrDefault((ShopDotHighlightData s) => s.EntityName == e.Name));
		foreach (ShopDotHighlightData item in medalDecorations)
		{
			if (item != null && item.State == DotHighlightState.Unavailable)
			{
				// Only Unavailable items become NotSeen, so items already seen or purchased keep
				// their dot state.
				item.State = DotHighlightState.NotSeen;
			}
		}
		UpdateShopSectionState(ShopWidget.ShopSection.Decoration);
	}

	private void InitShopState()
	{
		// Each purchasable physical entity starts as PurchasedAndSeen if an instance is in the
		// gym, as SeenNotPurchased if its unlock level is below the current level, and as
		// Unavailable otherwise. For example, at level 5 an unplaced item unlocked at 3 is
		// SeenNotPurchased, while one unlocked at 5 or 7 is Unavailable.
		IEnumerable<ShopDotHighlightData> physicalEntities = (from e in _settingsService.GetAllPhysicalGameEntities()
			where e is IPurchasable
			select e).Select(delegate(PhysicalEntity e)
		{
			GameObject gameObject = _gym.AllEntities.FirstOrDefault((GameObject go) => go.GetComponent<EntityView>().Entity.Name == e.Name);
			DotHighlightState state = DotHighlightState.Unavailable;
			if (gameObject != null)
			{
				state = DotHighlightState.PurchasedAndSeen;
			}
			else if ((e as IPurchasable).GetPurchasable().LevelUnlocked < _levelXPService.Level.Value)
			{
				state = DotHighlightState.SeenNotPurchased;
			}
			// The section defaults to Decoration for anything that is neither gym equipment nor
			// furniture.
			ShopWidget.ShopSection shopSection = ShopWidget.ShopSection.Decoration;
			if (e is GymEquipment)
			{
				shopSection = ShopWidget.ShopSection.Equipment;
			}
			else if (e is Furniture)
			{
				shopSection = ShopWidget.ShopSection.Furniture;
			}
			return new ShopDotHighlightData
			{
				EntityName = e.GetName(),
				ShopSection = shopSection,
				State = state
			};
		});
		// Evolvables always start as Unavailable in the Manager section, whatever the current
		// level.
		IEnumerable<ShopDotHighlightData> evolvables = _settingsService.GetAllEvolvables().Select((Evolvable e) => new ShopDotHighlightData
		{
			EntityName = e.Name,
			ShopSection = ShopWidget.ShopSection.Manager,
			State = DotHighlightState.Unavailable
		});
		// Replaces the whole list; both lazy queries run here, when ToList enumerates them.
		_state.ShopDotHighlightData = physicalEntities.Concat(evolvables).ToList();
	}

	private void OnNewEntitiesAvailable(int newLevel)
	{
		// Picks entities unlocked exactly at the new level, so reaching level 6 selects only items
		// with LevelUnlocked 6. Medal-limited decorations are left out while their medal cannot
		// currently be reserved for display.
		IEnumerable<ShopDotHighlightData> physicalEntities = (from e in _settingsService.GetAllPhysicalGameEntities()
			where !((e as Decoration) != null && (e as Decoration).Limitation != DecorationLimitation.None && !_medalsService.CanReserveForDisplay((e as Decoration).Limitation.ToMedal())) && (e as IPurchasable)?.GetPurchasable().LevelUnlocked == newLevel
			select e).Select(delegate(PhysicalEntity e)
		{
			ShopDotHighlightData shopDotHighlightData = _state.ShopDotHighlightData.FirstOrDefault((ShopDotHighlightData s) => s.EntityName == e.Name);
			// An entity missing from the list is logged and appended as Unavailable, so the loop
			// below can still mark it NotSeen.
			if (shopDotHighlightData == null)
			{
				Debug.LogError("Missing " + e.Name + " added");
				ShopWidget.ShopSection shopSection = ShopWidget.ShopSection.Decoration;
				if (e is GymEquipment)
				{
					shopSection = ShopWidget.ShopSection.Equipment;
				}
				else if (e is Furniture)
				{
					shopSection = ShopWidget.ShopSection.Furniture;
				}
				shopDotHighlightData = new ShopDotHighlightData
				{
					EntityName = e.Name,
					ShopSection = shopSection,
					State = DotHighlightState.Unavailable
				};
				_state.ShopDotHighlightData.Add(shopDotHighlightData);
			}
			return shopDotHighlightData;
		});
		IEnumerable<ShopDotHighlightData> evolvables = (from evolvable in _settingsService.GetAllEvolvables()
			where evolvable.GetPurchasable()?.LevelUnlocked == newLevel
			select evolvable).Select(delegate(Evolvable e)
		{
			ShopDotHighlightData shopDotHighlightData = _state.ShopDotHighlightData.FirstOrDefault((ShopDotHighlightData s) => s.EntityName == e.Name);
			if (shopDotHighlightData == null)
			{
				Debug.LogError("Missing " + e.Name + " added");
				shopDotHighlightData = new ShopDotHighlightData
				{
					EntityName = e.Name,
					ShopSection = ShopWidget.ShopSection.Manager,
					State = DotHighlightState.Unavailable
				};
				_state.ShopDotHighlightData.Add(shopDotHighlightData);
			}
			return shopDotHighlightData;
		});
		// Both queries are lazy, so the lookups and any additions of missing entries happen while
		// this loop enumerates them.
		foreach (ShopDotHighlightData item in physicalEntities.Concat(evolvables))
		{
			if (item.State == DotHighlightState.Unavailable)
			{
				item.State = DotHighlightState.NotSeen;
			}
		}
		UpdateAllShopSectionStates();
	}

	private void UpdateAllShopSectionStates()
	{
		UpdateShopSectionState(ShopWidget.ShopSection.Equipment);
		UpdateShopSectionState(ShopWidget.ShopSection.Furniture);
		UpdateShopSectionState(ShopWidget.ShopSection.Decoration);
		UpdateShopSectionState(ShopWidget.ShopSection.Manager);
	}

	/// <summary>
	/// A section shows NotSeen while any of its items is NotSeen, and PurchasedAndSeen otherwise;
	/// the Manager section has its own rule.
	/// </summary>
	private void UpdateShopSectionState(ShopWidget.ShopSection shopSection)
	{
		if (shopSection == ShopWidget.ShopSection.Manager)
		{
			UpdateManagerSectionState();
			return;
		}
		ShopDotHighlightData shopDotHighlightData = ShopDotHighlightData.Where((ShopDotHighlightData item) => item.ShopSection == shopSection).FirstOrDefault((ShopDotHighlightData item) => item.State == DotHighlightState.NotSeen);
		DotHighlightState value = ((shopDotHighlightData == null) ? DotHighlightState.PurchasedAndSeen : DotHighlightState.NotSeen);
		if (shopSection == ShopWidget.ShopSection.Equipment)
		{
			EquipmentSectionState.Value = value;
		}
		else if (shopSection == ShopWidget.ShopSection.Furniture)
		{
			FurnitureSectionState.Value = value;
		}
		else if (shopSection == ShopWidget.ShopSection.Decoration)
		{
			DecorationSectionState.Value = value;
		}
	}

	private void UpdateManagerSectionState()
	{
		IEnumerable<ShopDotHighlightData> managerItems = ShopDotHighlightData.Where((ShopDotHighlightData item) => item.ShopSection == ShopWidget.ShopSection.Manager);
		IConsumableTracker consumableTracker = Singleton<ServiceLocator>.Instance.GetService<IConsumableTracker>();
		IEnumerable<string> allConsumableNames = consumableTracker.GetAllConsumables.Select((ManagerOfficePurchasable consumable) => consumable.Name);
		// Once a consumable type is chosen, consumable items no longer count toward the Manager
		// dot, so only the other manager items can light it.
		if (consumableTracker.ChosenConsumableType.Value != ConsumableType.None)
		{
			managerItems = managerItems.Where((ShopDotHighlightData item) => !allConsumableNames.Contains(item.EntityName));
		}
		ShopDotHighlightData shopDotHighlightData = managerItems.FirstOrDefault((ShopDotHighlightData item) => item.State == DotHighlightState.NotSeen);
		ManagerSectionState.Value = ((shopDotHighlightData == null) ? DotHighlightState.PurchasedAndSeen : DotHighlightState.NotSeen);
	}

	private void UpdateShopTuple(DotHighlightState dotHighlightState)
	{
		_windowTypeSubject.OnNext(new Tuple<WindowType, DotHighlightState>(WindowType.Shop, dotHighlightState));
	}

	private void CheckIfAwardsPending()
	{
		DotHighlightState dotHighlightState = DotHighlightState.PurchasedAndSeen;
		// The PlayerTasks window is NotSeen if any daily task is completed but its reward is
		// unclaimed, and PurchasedAndSeen otherwise.
		foreach (string taskId in _playerTasks.GetDailyTasks().Select((Quests.PlayerTask d) => d.ID))
		{
			if (_playerTasks.IsTaskCompleted(taskId) && !_playerTasks.IsRewardClaimedFor(taskId))
			{
				dotHighlightState = DotHighlightState.NotSeen;
				break;
			}
		}
		_windowTypeSubject.OnNext(new Tuple<WindowType, DotHighlightState>(WindowType.PlayerTasks, dotHighlightState));
	}

	private void OnMedalCountChanged(DictionaryReplaceEvent<Medal, int> e)
	{
		if (e.NewValue > e.OldValue)
		{
			OnNewMedalAvailable(e.Key);
		}
	}

	private void OnLevelChanged(int newLevel)
	{
		OnNewEntitiesAvailable(newLevel);
	}

	private void OnSectionStateChanged(DotHighlightState state)
	{
		// The shop takes the highest of the four section states by the enum's underlying order.
		ShopState.Value = new DotHighlightState[]
		{
			EquipmentSectionState.Value,
			FurnitureSectionState.Value,
			DecorationSectionState.Value,
			ManagerSectionState.Value
		}.Max();
	}

	private void OnShopStateChanged(DotHighlightState state)
	{
		UpdateShopTuple(state);
	}

	private void OnGymItemAdded(CollectionAddEvent<GameObject> gymItemAdded)
	{
		string gymItemName = gymItemAdded.Value.GetComponent<EntityView>().Entity.GetName();
		// Only the first entry with that name is marked as purchased, and then every section is
		// recomputed.
		foreach (ShopDotHighlightData shopDotHighlightData in ShopDotHighlightData)
		{
			if (shopDotHighlightData.EntityName == gymItemName)
			{
				shopDotHighlightData.State = DotHighlightState.PurchasedAndSeen;
				UpdateAllShopSectionStates();
				break;
			}
		}
	}

	private void OnGymItemRemoved(CollectionRemoveEvent<GameObject> gymItemRemoved)
	{
		string gymItemName = gymItemRemoved.Value.GetComponent<EntityView>().Entity.GetName();
		// If another instance with the same name is still in the gym, the item stays purchased;
		// for example, removing one of two identical pieces changes nothing.
		GameObject gameObject = _gym.AllEntities.FirstOrDefault((GameObject e) => e.GetComponent<EntityView>().Entity.GetName() == gymItemName);
		if (gameObject != null)
		{
			return;
		}
		foreach (ShopDotHighlightData shopDotHighlightData in ShopDotHighlightData)
		{
			if (shopDotHighlightData.EntityName == gymItemName)
			{
				// When the last instance is gone, the item returns to SeenNotPurchased rather than
				// NotSeen, so no new dot appears.
				shopDotHighlightData.State = DotHighlightState.SeenNotPurchased;
				UpdateAllShopSectionStates();
				break;
			}
		}
	}

	/// <summary>
	/// Both task events rerun the full pending-reward check; the task id itself is not used.
	/// </summary>
	private void OnTaskCompleted(string id)
	{
		CheckIfAwardsPending();
	}

	private void OnRewardClaimed(string id)
	{
		CheckIfAwardsPending();
	}
}

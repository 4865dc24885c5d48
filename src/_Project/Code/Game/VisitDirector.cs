/*
 * Paces walk-in customers and manages regular customers for the gym, and rebuilds both groups from
 * the cloud save on load. Awake registers the service and loads settings. Init fetches the other
 * services, registers for ticks and subscribes to level and consumable changes, which recompute
 * the customer cap. LateInit then restores saved regulars and customers, so it depends on Init
 * having run. Spawning is paced in two steps: UpdateSpawnRate sets a base delay from free slots
 * plus a penalty for unsatisfied leavers, and UpdateSpawnCountdown turns that into the live
 * countdown that Tick decrements. Regular customer state lives in the save game's list, so
 * spawning and retiring edit that list directly.
 */
using DG.Tweening;
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public partial class VisitDirector : MonoBehaviour, IVisitDirectorService, ILateInitializable, ITickable, IService
{
    /// <summary>
    /// Base delay set by UpdateSpawnRate, before the receptionist reduction is applied in
    /// UpdateSpawnCountdown.
    /// </summary>
    [SerializeField, ReadOnly] private float _nextSpawnCountdown;
    /// <summary>
    /// Customers who left with satisfaction at or below zero since the penalty was last applied to
    /// the spawn delay.
    /// </summary>
    [SerializeField, ReadOnly] private int _unsatisfiedCustomersPunishmentCount;
    private ISettingsService _settingsService;
    private IGymService _gym;
    private IAscensionService _ascensionService;
    private VisitDirectorSettings _settings;
    private ILevelXPService _levelXP;
    private IStaffService _staff;
    private ITimeService _timeService;
    private IConsumableTracker _consumableTracker;
    private Vector3 _spawnPoint;
    private ReactiveCollection<Customer> _customers;
    private ReactiveCollection<RegularCustomer> _regularCustomers;
    private PlayerCloudData _playerCloudData;


    public ReactiveProperty<bool> IsTheFirstSpeedupEnabled { get; private set; }

    public List<RegularCustomer> RetiredRegularCustomers { get; private set; }

    private void Awake()
    {
        this.MaxCustomers = new ReactiveProperty<int>();
        this.IsTheFirstSpeedupEnabled = new ReactiveProperty<bool>();
        this.RetiredRegularCustomers = new List<RegularCustomer>();

        // Registration happens in Awake, before Init fetches the other services.
        ServiceLocator.Instance.RegisterService(this);
        _customers = new ReactiveCollection<Customer>();
        _settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
        _settings = _settingsService.Load<VisitDirectorSettings>();
    }

    public void LateInit()
    {
        // Regulars are restored before walk-ins, and both read save data and services that Init
        // sets up.
        SpawnRegularCustomersFromSaveGame();
        SpawnCustomersFromSaveGame();

        SetXpWidgetPortraitToFirstRegularPortrait();
    }

    public void Tick(float deltaTime)
    {
        // When the countdown drops below zero, one customer spawns. SpawnCustomer then resets the
        // countdown, so at most one spawn happens per tick.
        _spawnCountdown -= deltaTime;
        if (_spawnCountdown < 0)
        {
            // Random.Range with int bounds excludes the upper bound, so this picks value 0 or 1.
            SpawnCustomer((CustomerSex)UnityEngine.Random.Range(0, 2));
        }
    }

    private void OnDestroy()
    {
        // _timeService is only set in Init, so this guards against destruction before Init.
        if (_timeService != null)
        {
            _timeService.UnregisterFromTick(this);
        }
    }

    public ReactiveCollection<RegularCustomer> RegularCustomers
    {
        get
        {
            // Created on first access, so the getter never returns null, even when read before
            // LateInit fills it.
            if (_regularCustomers == null)
            {
                _regularCustomers = new ReactiveCollection<RegularCustomer>();
            }

            return _regularCustomers;
        }
    }

    public ReactiveCollection<Customer> Customers
    {
        get { return _customers; }
    }
    
    public ReactiveProperty<int> MaxCustomers { get; private set; }

    public ReactiveProperty<int> TotalSpeedUps 
    {
        // Reads straight from the save data, so it needs Init to have loaded _playerCloudData.
        get { return _playerCloudData.SaveGame.TotalSpeedUps; }
    }

    public void DespawnCustomer(Customer customer)
    {
        _customers.Remove(customer);

        // An unsatisfied departure adds to the penalty that the next UpdateSpawnRate adds to the
        // spawn delay.
        if (customer.Satisfaction <= 0)
        {
            _unsatisfiedCustomersPunishmentCount++;
        }

        UpdateSpawnRate();

        // The countdown is only refreshed while there is a free slot. At the cap, UpdateSpawnRate
        // has already set the base delay to float.MaxValue.
        if (Customers.Count < MaxCustomers.Value)
        {
            UpdateSpawnCountdown();
        }

        Destroy(customer.gameObject);
    }

    public void DespawnRegular(RegularCustomer regular)
    {
        // Only retired regulars are removed here. RetireRegular has already taken them out of the
        // active list and the save state.
        RetiredRegularCustomers.Remove(regular);

        Destroy(regular.gameObject);
    }
    
    public RegularCustomer SpawnSpecificRegular(string name, CustomerSex sex, RegularStats stats, RegularMetaData regularShopData,
                                                StaminaType staminaType, CharacterVisualData charVisualData = null)
    {
        if (charVisualData == null)
        {
            // With no visual data given, a new look is generated for the regular.
            charVisualData = CharacterVisualData.GenerateNewCharacterVisualData(true, sex);
        }
        
        GameObject characterGO = Instantiate(_settings.RegularCustomerPrefab, _spawnPoint, Quaternion.identity, transform);
        var character = characterGO.GetComponent<RegularCustomer>();

        var state = new RegularCustomer.RegularCustomerState
            {
                Name = name,
                Sex = sex,
                Stats = stats,
                RegularShopData = regularShopData,
                Commands = new ReactiveCollection<CustomerCommand>(),
                Stamina = new Stamina(6, staminaType),
                MaxStamina = new Stamina(6, staminaType),
                PreferedFurniture = (FurnitureFlavors)UnityEngine.Random.Range(0, 4),
                Injury = new RegularCustomerInjury(),
                CharacterVisualData = charVisualData
            };

        character.State = state;
        character.Init();
        // EnterGym is called after Init, once State is assigned.
        character.RegularCommandExecutor.EnterGym();
        // The new state goes into the save list, and the live character goes into
        // RegularCustomers.
        RegularCustomersState.Add(state);

        RegularCustomers.Add(character);

        return character;
    }

    public void RetireRegular(string name)
    {
        // The first regular with a matching name is used, and name is expected to match one.
        RegularCustomer regularToRetire = RegularCustomers.FirstOrDefault(r => r.Name == name);
        // If this regular holds the trainer, the trainer is unassigned before the regular retires.
        if (_staff.GetAssigneeForTrainer() == regularToRetire)
        {
            _staff.AssignTrainerTo(null);
        }
        regularToRetire.RegularCommandExecutor.Retire();

        // The regular leaves the save state and the active list but stays alive in
        // RetiredRegularCustomers until DespawnRegular destroys it.
        RegularCustomersState.Remove(regularToRetire.State);
        RegularCustomers.Remove(regularToRetire);
        RetiredRegularCustomers.Add(regularToRetire);
    }


    private List<RegularCustomer.RegularCustomerState> RegularCustomersState
    {
        get { return _playerCloudData.SaveGame.RegularCustomersState; }
    }

    private void RecalculateMaxCustomers()
    {
        // 1.0 leaves the level-based cap unchanged when no consumable is chosen.
        float consumableModifier = 1.0f;
        if (_consumableTracker.ChosenConsumableType.Value != ConsumableType.None)
        {
            consumableModifier = _consumableTracker.GetChosenConsumable().GetMaxCustomerModifier();
        }
       
        int maxCustomers = _settings.LevelToMaxCustomers.xGet(_levelXP.Level.Value);
        // Example: a level cap of 8 with a 1.25 modifier gives RoundToInt(10.0) = 10.
        maxCustomers = Mathf.RoundToInt(consumableModifier * maxCustomers);
        MaxCustomers.Value = maxCustomers;
        // Pacing is only refreshed while below the new cap. OnLevelChanged covers the case where
        // the count is at or above it.
        if (Customers.Count < MaxCustomers.Value)
        {
            UpdateSpawnRate();
            UpdateSpawnCountdown();
        }
    }

    private void SpawnCustomersFromSaveGame()
    {
        PlayerCloudData playerData = ServiceLocator.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
        double secondsPassedSinceSave = playerData.SecondsPassedSinceSave;
        // With no elapsed time since the save, no customers are restored or pre-spawned.
        if (secondsPassedSinceSave <= 0f)
        {
            return;
        }

        int preSpawned = 0;
        if (playerData.SaveGame.CustomersState != null)
        {
            CollisionService collisionService = ServiceLocator.Instance.GetService<CollisionService>();
            foreach (CustomerPersistData customerSave in playerData.SaveGame.CustomersState)
            {
                // Each saved customer respawns with its saved sex and look and starts using the
                // equipment at its saved position again.
                Customer customer = SpawnCustomer(customerSave.Sex, customerSave.VisualData);
                var targetEquipment = (UsableEntityView)collisionService.GetEntityAt(customerSave.EquipmentPosition).UsableEntityView;
                targetEquipment.StartUsing(customer);
                // The elapsed offline time is taken from the remaining use time. Example: 30 s
                // left and 45 s elapsed gives -15, so the use is finished at once.
                customerSave.TimeLeft -= (float)secondsPassedSinceSave;
                
                if (customerSave.TimeLeft <= 0)
                {
                    targetEquipment.UsedEquipment();
                    targetEquipment.FinishedUsing();
                }
                else
                {
                    // If time remains, the customer is placed at the equipment entry point and the
                    // countdown resumes from the remaining time.
                    customer.Position = targetEquipment.GetEntryPoint(Vector3.zero).Transform.position;
                    
                    customer.StateEquipmentUse.Target = targetEquipment;
                    customer.StateEquipmentUse.UsageCountdown.Value = customerSave.TimeLeft;
                }
            }

            preSpawned = playerData.SaveGame.CustomersState.Length;
        }

        float maxCustomersModifier = UnityEngine.Random.Range(_settings.PercentOfMaxCustomersSpawnedOnLoadGame[0],
                                                              _settings.PercentOfMaxCustomersSpawnedOnLoadGame[1]);
        // Example: a range of 0.4 to 0.6 that rolls 0.5, with MaxCustomers 10, gives 5. With 2
        // restored customers, 3 are left to spawn.
        int toSpawn = Mathf.RoundToInt(maxCustomersModifier * MaxCustomers.Value);
        Debug.LogFormat("toSpawn {0} preSpawned {1}", toSpawn, preSpawned);
        toSpawn -= preSpawned;

        if (toSpawn <= 0)
        {
            return;
        }

        // Example: 3 to spawn with PercentOnGymEquipment 0.4 gives RoundToInt(1.2) = 1 customer
        // placed on equipment.
        int spawnedOnEquipment = Mathf.RoundToInt(toSpawn * _settings.PercentOnGymEquipment);
        List<Customer> spawnedCustomers = new List<Customer>(toSpawn);
        for (int i = 0; i < toSpawn; i++)
        {
            // Each SpawnCustomer call also resets the spawn countdown.
            spawnedCustomers.Add(SpawnCustomer((CustomerSex)UnityEngine.Random.Range(0, 2)));
        }

        Stamina customerStamina = _ascensionService.GetCustomerStamina(0);
        var customersToProcess = spawnedCustomers.Take(spawnedOnEquipment).ToList();
        // Candidates are available equipment whose stamina-change type does not exceed the
        // customer stamina type. This matches the filter in SpawnCustomer.
        var availableEquipment = _gym.AllEquipmentViews
                                .Where(e => e.GymEquipment.Usable.StaminaChange.Type <= customerStamina.Type)
                                .Where(e => e.IsAvailable).ToList();
        foreach (Customer customer in customersToProcess)
        {
            // When equipment runs out, the remaining customers in this batch stay in
            // spawnedCustomers and go through the furniture pass.
            if (availableEquipment.Count == 0)
            {
                break;
            }

            var agentEquipmentUse = customer.EntityContainer.GetEntity<AI.CustomerEquipmentUse>();
            var availableEq = availableEquipment.xGetRandomItem();
            GymEquipment equipment = availableEq.GymEquipment;
            UsableEntityData equipmentData = equipment.Usable;
            // Int Range excludes the upper bound, so stamina is drawn from -StaminaChange.Value up
            // to and including the current stamina.
            customer.Stamina.Value = UnityEngine.Random.Range(-equipmentData.StaminaChange.Value, customer.Stamina.Value + 1);

            Vector3 position = availableEq.GetEntryPoint(Vector3.zero).Transform.position;
            customer.Position = position;

            agentEquipmentUse.Target = availableEq;
            agentEquipmentUse.SpeedUp = false;
            // Pre-spawned users start with the full use time, not a partial one.
            agentEquipmentUse.UsageCountdown.Value = equipmentData.UseTime;
            // Each piece of equipment gets at most one customer, and customers placed here are
            // dropped from the furniture pass. customersToProcess is a separate list, so removing
            // from spawnedCustomers does not disturb the loop.
            availableEquipment.Remove(availableEq);
            spawnedCustomers.Remove(customer);
        }

        List<FurnitureView> availableFurniture = _gym.AllFurnitureViews.ToList();
        foreach (Customer customer in spawnedCustomers)
        {
            var agentEquipmentUse = customer.EntityContainer.GetEntity<AI.CustomerEquipmentUse>();
            var withPreferredFurniture = availableFurniture.Where(f => f.Furniture.Flavour == customer.PreferedFurniture);
            var withoutPreferredFurniture = availableFurniture.Except(withPreferredFurniture);
            // Furniture with the customer's preferred flavour comes first, then the rest; only
            // available pieces are kept.
            var furnitureToTest = withPreferredFurniture.Union(withoutPreferredFurniture).Where(f => f.IsAvailable).ToList();
            // The unconditional break makes this run at most once, so the customer takes only the
            // first candidate. Customers with no candidate stay at the spawn point.
            while (furnitureToTest.Count > 0)
            {
                customer.Stamina.Value = 0;
                FurnitureView furnitureView = furnitureToTest.First();
                Furniture furniture = furnitureView.Furniture;
                UsableEntityData usableEntityData = furniture.Usable;
                furnitureToTest.RemoveAt(0);

                customer.Position = furnitureView.transform.position;

                agentEquipmentUse.Target = furnitureView;
                agentEquipmentUse.SpeedUp = false;
                agentEquipmentUse.UsageCountdown.Value = usableEntityData.UseTime;

                // Taken furniture is removed from the shared list, so later customers cannot pick
                // the same piece.
                availableFurniture.Remove(furnitureView);

                break;
            }
        }
    }


    private void SpawnRegularCustomersFromSaveGame()
    {
        RegularCustomer[] chars = new RegularCustomer[RegularCustomersState.Count];
        for (var i = 0; i < RegularCustomersState.Count; i++)
        {
            RegularCustomer.RegularCustomerState state = RegularCustomersState[i];
            GameObject characterGO =
                Instantiate(_settings.RegularCustomerPrefab, state.Position, Quaternion.identity, transform);
            var character = characterGO.GetComponent<RegularCustomer>();
            character.State = state;

            // Pending "Use" commands with a target re-reserve that entity for this regular.
            foreach (CustomerCommand command in character.Commands.Where(c => c.Name == "Use" && c.EntityView != null))
            {
                command.EntityView.Reserve(character);
            }

            chars[i] = character;
        }

        // Init and registration run in a second pass, after every saved regular has been
        // instantiated and has made its reservations.
        for (int i = 0; i < chars.Length; i++)
        {
            RegularCustomer character = chars[i];
            character.Init();
            RegularCustomers.Add(character);
        }
    }

    private void UpdateSpawnRate()
    {
        // Example: MaxCustomers 6 with 3 present leaves 3 free slots, so the base delay is half of
        // BaseSpawnRate. With only 1 free slot, the full BaseSpawnRate is used.
        int customersNotSpawned = MaxCustomers.Value - Customers.Count;
        if (customersNotSpawned <= 0)
        {
            // No free slot means no spawn. The early return skips the reset below, so the penalty
            // count carries over to the next calculation.
            _nextSpawnCountdown = float.MaxValue;
            return;
        }

        if (customersNotSpawned == 1)
        {
            _nextSpawnCountdown = _settings.BaseSpawnRate;
        }
        else
        {
            _nextSpawnCountdown = _settings.BaseSpawnRate * 0.5f;
        }

        if (_unsatisfiedCustomersPunishmentCount > 0)
        {
            // The longest-use furniture unlocked at the current level sets the penalty scale. It
            // is null when none is unlocked, which leaves the time at 0.
            var longestFurniture = _settingsService.GetFurniture().Where(f => f.Purchasable.LevelUnlocked <= _levelXP.Level.Value)
                                                .OrderBy(f => f.Usable.UseTime).LastOrDefault();
            float timeRequiredForMaxReward = 0;
            if (longestFurniture)
            {
                timeRequiredForMaxReward = longestFurniture.Usable.UseTime;
            }

            // Example: BaseSpawnRate 10 with 3 free slots gives 5. Then 2 unsatisfied leavers with
            // a 120 s longest furniture add 2 * 120 / 4 = 60, for 65. Without furniture, the 60 s
            // floor applies instead.
            _nextSpawnCountdown += _unsatisfiedCustomersPunishmentCount * Mathf.Max(60, timeRequiredForMaxReward) / 4;
        }

        _unsatisfiedCustomersPunishmentCount = 0;
    }

    private void OnLevelChanged(int newLevel)
    {
        RecalculateMaxCustomers();
        // Complements RecalculateMaxCustomers: at or above the cap, this pushes the countdown to
        // the no-slot delay.
        if (Customers.Count >= MaxCustomers.Value)
        {
            UpdateSpawnRate();
            UpdateSpawnCountdown();
        }
    }

    /// <summary>
    /// The live countdown that Tick decrements. It starts at float.MaxValue, so nothing spawns
    /// until a rate has been computed.
    /// </summary>
    [Header("Readonly"), SerializeField, ReadOnly] private float _spawnCountdown = float.MaxValue;
    private void UpdateSpawnCountdown()
    {
        float spawnCountdown = _nextSpawnCountdown;
        var receptionistContract = _staff.GetContractFor(StaffType.Receptionist);
        if (receptionistContract != null && 
            _consumableTracker.ChosenConsumableType.Value != ConsumableType.InternshipDays)
        {
            // A receptionist shortens the delay by the contract value, except while the
            // InternshipDays consumable is chosen. Example: base 5 minus a contract value of 2
            // gives 3.
            spawnCountdown -= receptionistContract.Value;
        }

        _spawnCountdown = spawnCountdown;
    }

    private void OnConsumableChanged(ConsumableType type)
    {
        RecalculateMaxCustomers();
    }
}

public partial class VisitDirector : IInitializable
{
    public void Init()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        _gym = locator.GetService<IGymService>();
        _ascensionService = locator.GetService<IAscensionService>();
        _levelXP = locator.GetService<ILevelXPService>();
        _staff = locator.GetService<IStaffService>();
        _timeService = locator.GetService<ITimeService>();
        _consumableTracker = locator.GetService<IConsumableTracker>();
        _playerCloudData = locator.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
        _spawnPoint = _gym.SpawnPoint.position;

        // Ticks start here, so Tick never runs before the services above are set.
        _timeService.RegisterForTick(this);
        _levelXP.Level.Subscribe(OnLevelChanged).AddTo(this);
        _consumableTracker.ChosenConsumableType.Subscribe(OnConsumableChanged).AddTo(this);
    }

    public Customer SpawnCustomer(CustomerSex sex, CharacterVisualData visualData = null)
    {
        GameObject customerGO = Instantiate(_settings.CustomerPrefab, _spawnPoint, Quaternion.identity, transform);
        var customer = customerGO.GetComponent<Customer>();
        // Every customer gets the stamina returned for argument 0.
        Stamina stamina = _ascensionService.GetCustomerStamina(0);
        var usableEquipment = _gym.AllEquipmentViews.Where(e => e.GymEquipment.Usable.StaminaChange.Type <= stamina.Type)
                                  .Select(e => e.Equipment.Name).ToList();

        customer.Init(sex, visualData ?? CharacterVisualData.GenerateNewCharacterVisualData(false, sex), stamina,
                      usableEquipment.Count > 0 ? usableEquipment.xGetRandomItem() : null);
        // The first time any customer's speed-up button becomes enabled, the flag is set; the
        // subscription ends with that customer.
        customer.IsSpeedUpButtonEnabled.Where(enabled => enabled).Subscribe(_ => IsTheFirstSpeedupEnabled.Value = true).AddTo(customer);
        _customers.Add(customer);

        // Adding the customer first means the free-slot count already includes this customer.
        UpdateSpawnRate();
        UpdateSpawnCountdown();
        return customer;
    }

    private void SetXpWidgetPortraitToFirstRegularPortrait()
    {
        if (RegularCustomers.Count == 0)
        {
            return;
        }

        // The first regular's photo-studio sprite is used as the XP widget portrait; the
        // subscription is tied to this component.
        RegularCustomer first = RegularCustomers[0];
        var xpLevelWidget = Singleton<ServiceLocator>.Instance.GetService<XPLevelWidget.IXPLevelWidgetController>();
        Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>()
            .GetSpriteFor(first.State.CharacterVisualData, first.CustomerSex, first.Name)
            .Subscribe(xpLevelWidget.SetPortrait).AddTo(this);
    }
}

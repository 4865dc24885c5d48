/*
 * Keeps hired staff contracts from the save game, spawns a staff member view for each active
 * contract and counts their time down. Init must run before LateInit. Init subtracts offline
 * seconds from each contract; LateInit spawns the contracts still running, drops the expired ones
 * and registers for ticks, which Destroy undoes. Each tick lowers the time left and dismisses
 * contracts that reach zero, moving their views to the dismissed list until
 * StaffMemberAboutToBeDestroyed drops them. Free contracts awarded as rewards are used by Hire
 * before coins, and the personal trainer's assignee is saved by customer name.
 */
using System.Collections.Generic;
using System.Linq;
using Cloud;
using UniRx;
using UnityEngine;

public class Staff : IStaffService, IInitializable, ILateInitializable, ITickable, IDestroyable
{
    /// <summary>
    /// Init takes the save game's own instance, so edits here go straight into the saved player
    /// data.
    /// </summary>
    public class StaffState
    {
        public ReactiveCollection<StaffContract> StaffContracts = new ReactiveCollection<StaffContract>();
        public ReactiveCollection<ContractLength> AwardedContracts = new ReactiveCollection<ContractLength>();
        public TrainingStyle PersonalTrainerTrainingStyle;
        public string PersonalTrainerAssignee;
    }

    /// <summary>
    /// Price multiplier of each contract length, indexed by the ContractLength value cast to int;
    /// Hire divides and multiplies costs by these.
    /// </summary>
    private static readonly int[] ContractLengthMultipliers = { 1, 10, 100 };

    private StaffSettings _settings;
    private ICoinsService _coins;
    private ITimeService _timeService;
    private IVisitDirectorService _visitDirector;

    public StaffState State { get; private set; }
    public ReactiveCollection<StaffContract> StaffContracts => State.StaffContracts;
    public ReactiveCollection<ContractLength> AwardedContracts => State.AwardedContracts;
    public List<StaffMemberView> StaffMemberViews { get; } = new List<StaffMemberView>();
    /// <summary>
    /// Views already leaving the gym after Dismiss, kept until they report their destruction.
    /// </summary>
    public List<StaffMemberView> DismissedStaffMemberViews { get; } = new List<StaffMemberView>();

    public TrainingStyle PersonalTrainerTrainingStyle
    {
        get { return State.PersonalTrainerTrainingStyle; }
        set { State.PersonalTrainerTrainingStyle = value; }
    }

    public void Init()
    {
        var serviceLocator = Singleton<ServiceLocator>.Instance;
        var playerData = serviceLocator.GetService<ICloudLoadSaveService>().GetPlayerData();
        State = playerData.SaveGame.StaffState;
        _settings = serviceLocator.GetService<ISettingsService>().Load<StaffSettings>();
        _coins = serviceLocator.GetService<ICoinsService>();
        _timeService = serviceLocator.GetService<ITimeService>();
        _visitDirector = serviceLocator.GetService<IVisitDirectorService>();

        foreach (var contract in StaffContracts)
        {
            // Contracts keep counting down while the game is closed; a value at or below zero here
            // makes LateInit drop the contract.
            contract.TimeLeft.Value -= playerData.SecondsPassedSinceSave;
        }
    }

    public void LateInit()
    {
        // ToList copies the collection because expired contracts are removed inside the loop.
        foreach (var contract in StaffContracts.ToList())
        {
            if (contract.TimeLeft.Value > 0)
            {
                Spawn(contract);
            }
            else
            {
                StaffContracts.Remove(contract);
            }
        }

        _timeService.RegisterForTick(this, TimeGroup.Unscaled);
    }

    public void Destroy()
    {
        _timeService.UnregisterFromTick(this, TimeGroup.Unscaled);
    }

    public void Tick(float deltaTime)
    {
        // A copy is needed because Dismiss removes the contract from StaffContracts during the
        // loop.
        foreach (var contract in StaffContracts.ToList())
        {
            contract.TimeLeft.Value -= deltaTime;
            if (contract.TimeLeft.Value <= 0)
            {
                Dismiss(contract.StaffType);
            }
        }
    }

    public void Hire(StaffContract contract)
    {
        // A free contract of the same length is used first. Remove returns true only when one was
        // held, and then no coins are spent.
        if (!AwardedContracts.Remove(contract.ContractLength))
        {
            _coins.Spend(contract.Cost);
        }

        // Example: a week contract (multiplier 10) costing 250 gives a day cost of 25, using
        // integer division.
        int dayCost = contract.Cost / ContractLengthMultipliers[(int) contract.ContractLength];
        int markup = 100 + DiceRoller.Roll(_settings.ContractExtensionDiceRoll);
        contract.ExtensionCosts = new Dictionary<ContractLength, int>();
        for (int i = 0; i < ContractLengthMultipliers.Length; i++)
        {
            // With a day cost of 25 and a roll of 20 (markup 120), extensions cost 30, 300 and
            // 3000 for multipliers 1, 10 and 100.
            contract.ExtensionCosts[(ContractLength) i] = dayCost * ContractLengthMultipliers[i] * markup / 100;
        }

        StaffContracts.Add(contract);
        Spawn(contract);
    }

    public void ExtendContract(StaffContract contract, ContractLength contractLength)
    {
        // Uses the prices fixed by Hire; the lookup throws when the length has no entry.
        _coins.Spend(contract.ExtensionCosts[contractLength]);
        contract.TimeLeft.Value += TimeUtil.TimeFromContractLength(contractLength);
    }

    public void Dismiss(StaffType staffType)
    {
        // Only the first contract of that staff type is handled.
        var contract = GetContractFor(staffType);
        StaffContracts.Remove(contract);

        var view = StaffMemberViews.FirstOrDefault(v => v.Contract == contract);
        // Without a spawned view, only the contract is dropped.
        if (view == null)
        {
            return;
        }

        StaffMemberViews.Remove(view);
        DismissedStaffMemberViews.Add(view);
        // The view stays in the dismissed list until StaffMemberAboutToBeDestroyed removes it.
        view.ExitGym();
    }

    public void StaffMemberAboutToBeDestroyed(StaffMemberView staffMember)
    {
        StaffMemberViews.Remove(staffMember);
        DismissedStaffMemberViews.Remove(staffMember);
    }

    public void AwardContractReward(ContractLength reward)
    {
        AwardedContracts.Add(reward);
    }

    public int GetAwardedContracts(ContractLength length)
    {
        // Awarded lengths are kept as repeated entries, so two week rewards give 2 for the week
        // length.
        return AwardedContracts.Count(c => c == length);
    }

    public StaffContract GetContractFor(StaffType staffType)
    {
        return StaffContracts.FirstOrDefault(c => c.StaffType == staffType);
    }

    public T GetStaffView<T>() where T : StaffMemberView
    {
        return StaffMemberViews.OfType<T>().FirstOrDefault();
    }

    public void AssignTrainerTo(RegularCustomer customer)
    {
        // Stored by name so that the choice is kept in the save data; a null customer clears it.
        State.PersonalTrainerAssignee = customer == null ? null : customer.Name;
        var trainer = GetStaffView<PersonalTrainer>();
        if (trainer != null)
        {
            trainer.Follow(customer == null ? null : customer.transform);
        }
    }

    public RegularCustomer GetAssigneeForTrainer()
    {
        // Matches by name, so with several regulars of the same name the first one wins; returns
        // null when none matches or no assignee is set.
        return _visitDirector.RegularCustomers.FirstOrDefault(r => r.Name == State.PersonalTrainerAssignee);
    }

    private void Spawn(StaffContract contract)
    {
        // Picks the prefab whose StaffMemberView subclass has the same name as the StaffType
        // value; First throws when no prefab matches.
        var prefab = _settings.StaffMembersPrefabs.First(p => p.GetComponent<StaffMemberView>().GetType().Name == contract.StaffType.ToString());
        var spawnPoint = Singleton<ServiceLocator>.Instance.GetService<IGymService>().SpawnPoint;
        var view = Object.Instantiate(prefab, spawnPoint.position, Quaternion.identity).GetComponent<StaffMemberView>();
        StaffMemberViews.Add(view);
        view.Init(contract);

        // A spawned personal trainer resumes following the saved assignee, or nobody when there is
        // none.
        if (view is PersonalTrainer)
        {
            var assignee = GetAssigneeForTrainer();
            ((PersonalTrainer) view).Follow(assignee == null ? null : assignee.transform);
        }
    }
}

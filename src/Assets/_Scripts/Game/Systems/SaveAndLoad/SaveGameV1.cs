/*
 * Holds one player's saved game state: reactive counters for progress and currencies, plus state
 * objects for staff, quests, tasks, competitions, trackers, shop, regular customers and highlight
 * dots. The constructor creates every section empty, so a new game has no null sections. PreSave
 * must run right before the object is serialized. It copies live data from running services into
 * fields nothing else keeps current: regular customer positions, customers partway through using
 * equipment, and the gym floor layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Competitions;
using Quests;
using static Staff;
using UniRx;
using UnityEngine;

public class SaveGameV1
{
    public SaveGameV1()
    {
        // Starting values are tutorial step 0, level 1, experience 0, prestige 1, and crowns and
        // customer tier 0; the other counters take their type's default of zero.
        TutorialProgress = new ReactiveProperty<int>(0);
        Coins = new ReactiveProperty<long>();
        Gems = new ReactiveProperty<int>();
        Level = new ReactiveProperty<int>(1);
        Experience = new ReactiveProperty<int>(0);
        Prestige = new ReactiveProperty<int>(1);
        PrestigePool = new ReactiveProperty<float>();
        Crowns = new ReactiveProperty<int>(0);
        CustomerTier = new ReactiveProperty<int>(0);
        TotalSpeedUps = new ReactiveProperty<int>();
        TimeSinceGameStart = new ReactiveProperty<float>();
        StaffState = new StaffState();
        QuestsState = new QuestService.QuestServiceState();
        TasksState = new PlayerTasksService.TasksServiceState();
        CompetitionsState = new CompetitionsState();
        ConsumableTrackerState = new ConsumableTracker.ConsumableTrackerState();
        EvolvableTrackerState = new EvolvableTracker.EvolvableTrackerState();
        RegularShopControllerState = new RegularShopWidget.RegularShopControllerState();
        RegularCustomersState = new List<RegularCustomer.RegularCustomerState>();
        DotHighlightServiceState = new DotHighlightService.State();
    }

    public ReactiveProperty<int> Level { get; private set; }
    public ReactiveProperty<int> Experience { get; private set; }
    public ReactiveProperty<int> TutorialProgress { get; private set; }
    public ReactiveProperty<long> Coins { get; private set; }
    public ReactiveProperty<int> Gems { get; private set; }

    /// <summary>
    /// Still read by the version upgrade, which maps a stored prestige value to an old customer
    /// tier.
    /// </summary>
    [Obsolete("Remove after v1.1 roll out")]
    public ReactiveProperty<int> Prestige { get; private set; }

    [Obsolete("Remove after v1.1 roll out")]
    public ReactiveProperty<float> PrestigePool { get; private set; }

    public ReactiveProperty<int> Crowns { get; private set; }
    public ReactiveProperty<int> CustomerTier { get; private set; }
    public ReactiveProperty<int> TotalSpeedUps { get; private set; }
    public ReactiveProperty<float> TimeSinceGameStart { get; private set; }

    /// <summary>
    /// Replaced on each PreSave with the first floor of the layout the gym generates; only that one
    /// floor is stored.
    /// </summary>
    public RoomFloor LayoutData { get; set; }

    public StaffState StaffState { get; private set; }

    public QuestService.QuestServiceState QuestsState { get; private set; }

    public PlayerTasksService.TasksServiceState TasksState { get; private set; }

    public CompetitionsState CompetitionsState { get; private set; }

    public ConsumableTracker.ConsumableTrackerState ConsumableTrackerState { get; private set; }

    public EvolvableTracker.EvolvableTrackerState EvolvableTrackerState { get; private set; }

    public RegularShopWidget.RegularShopControllerState RegularShopControllerState { get; private set; }

    public List<RegularCustomer.RegularCustomerState> RegularCustomersState { get; private set; }
    /// <summary>
    /// Left unchanged by PreSave when the player is below the persisting level, so it may hold null
    /// or an array loaded from an earlier save.
    /// </summary>
    public CustomerPersistData[] CustomersState { get; set; }
    public DotHighlightService.State DotHighlightServiceState { get; private set; }
    public DateTime ServerTime { get; set; }
    public string ClientVersion { get; set; }

    public void PreSave()
    {
        var visitDirectorService = ServiceLocator.Instance.GetService<IVisitDirectorService>();
        // Each saved regular must have a live regular with the same Name, because First throws
        // when none matches.
        foreach (var state in RegularCustomersState)
        {
            var regular = visitDirectorService.RegularCustomers.First(c => c.Name == state.Name);
            state.Position = regular.Position;
        }

        var levelXpService = ServiceLocator.Instance.GetService<ILevelXPService>();
        var visitDirectorSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<VisitDirectorSettings>();
        // Example: with LevelNeededForPersistingCustomers at 5, a level 4 player skips this block
        // and a level 5 player rebuilds the array from scratch.
        if (levelXpService.Level.Value >= visitDirectorSettings.LevelNeededForPersistingCustomers)
        {
            var customersPersistData = new List<CustomerPersistData>();
            foreach (var customer in visitDirectorService.Customers)
            {
                // Only customers whose equipment countdown is still running are kept, each with
                // the machine's world position and the time left.
                if (customer.StateEquipmentUse.UsageCountdown.Value > 0)
                {
                    customersPersistData.Add(new CustomerPersistData
                    {
                        Sex = customer.CustomerSex,
                        EquipmentPosition = customer.StateEquipmentUse.Target.transform.position,
                        TimeLeft = customer.StateEquipmentUse.UsageCountdown.Value,
                        VisualData = customer.VisualData
                    });
                }
            }

            CustomersState = customersPersistData.ToArray();
        }

        var gym = ServiceLocator.Instance.GetService<Gym>();
        LayoutData = gym.GenRoomData().Floors[0];
    }
}

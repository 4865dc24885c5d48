/*
 * Drives the running game with simulated taps and engine steps to check walk-in customers, hired
 * regulars, their command queues, injuries and the entity selection panels. Each test begins with
 * Play. Play(true) also waits for the first coins and collects them. The builders must run in
 * order: Hire, then Select, then queueing taps on the seat, machines or tiles. Select targets the
 * first drawer slot, and queueing taps act on whichever regular is selected. Restart sets a level,
 * pauses, moves the clock by the time away and starts the game again, so later asserts read the
 * state that came back from the save.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Walk-in customers, regulars and the selection panels (issues 10, 11).
public class CustomerTests : GameTest
{
    /// <summary>
    /// Machine and Machine + "#2" are addressed as two separate machines, each with its own
    /// CoinsCollect button; Card with a "#n" suffix addresses a later card in the regular shop
    /// list.
    /// </summary>
    private const string Card = "HUD/RegularShop/Window/Items/Content/Regular(Clone)", Panel = "HUD/RegularSelection/Panel/",
        Seat = "Equipment/Floor1/Furniture(Clone)/Seat(Clone)", Machine = "Equipment/Floor1/GymEquipment(Clone)";
    private static VisitDirector Director => Service<VisitDirector>();
    private static IGymService Gym => Service<IGymService>();
    /// <summary>
    /// This is the coins still waiting on all machines, not the player's balance, so Coins &gt; 0
    /// means at least one use has finished and paid out.
    /// </summary>
    private static int Coins => Gym.AllEquipmentViews.Sum(e => e.CoinsToCollect.Value);
    /// <summary>
    /// The null-conditional makes Text return null when nothing is found at the path, which lets
    /// asserts compare a missing label directly.
    /// </summary>
    private static string Text(string path) => Host.Find(path)?.GetComponent<Text>().text;

    /// <summary>
    /// With the default false it stops right after the welcome dialog is closed; only pastCoins =
    /// true goes on to the first collection.
    /// </summary>
    private static void Play(bool pastCoins = false)
    {
        StartGame();
        Run(2f);
        Host.Tap("HUD/Focus/Base/Next");
        Host.Tap("HUD/DialogBox/Window/Close");
        if (!pastCoins) return;
        Run(40f); // the tutorial then holds the game until the first coins are collected
        CollectCoins();
    }

    /// <summary>
    /// Time is advanced in game seconds in steps of Host.Frame; tests that call Engine.Run(120f,
    /// 0.1f) directly take coarser steps to cover long spans quickly.
    /// </summary>
    private static void Run(float seconds) => Engine.Run(seconds, Host.Frame);

    private static void Until(System.Func<bool> done)
    {
        // At most 3000 frames are stepped, and done is checked once more afterwards, so a
        // condition that never comes true fails the test instead of looping forever.
        for (int i = 0; i < 3000 && !done(); i++) Engine.Step(Host.Frame);
        Assert.True(done());
    }

    private static void CollectCoins()
    {
        Host.Tap(Machine + "/CoinsCollect");
        Host.Tap(Machine + "#2/CoinsCollect");
    }

    private static void Level(int level)
    {
        // The level is set directly on the XP service rather than earned, then the dialog box's
        // Close is tapped.
        Service<ILevelXPService>().Level.Value = level;
        Host.Tap("HUD/DialogBox/Window/Close");
    }

    // The game is closed (it saves from level 2), the server's clock goes on, and the game starts again.
    private static void Restart(float away, int level)
    {
        // Level comes first so the save exists when the game closes; StartGame comes last so the
        // reload sees the away seconds already passed.
        Level(level);
        Engine.Pause(true);
        Host.Closed(away);
        StartGame();
    }

    private static RegularCustomer Hire(string card)
    {
        // The 1000 coins are added with false as the last argument, the same form the hire test
        // uses to fund a price. The precondition is that the card is unlocked at the current
        // level. If nothing was ever hired, Last() throws on the empty list.
        Service<ICoinsService>().Add(CoinsVerb.Reward, 1000, false);
        Host.Tap("HUD/Regulars/Open");
        Host.Tap("HUD/Regulars/Drawer/Hire");
        Host.Tap(card + "/HireRetire");
        Host.Tap("HUD/RegularShop/Window/Close");
        Run(5f);
        return Director.RegularCustomers.Last();
    }

    // Selects the first regular in the drawer and lets the camera settle on it.
    private static void Select()
    {
        // The slot path has no "#n" suffix, so with several regulars hired this always selects the
        // first one.
        Host.Tap("HUD/Regulars/Drawer/Viewport/Slots/Slot(Clone)");
        Run(2f);
    }

    // A regular hired at level 5, selected and sent to a machine that injures it.
    private static RegularCustomer InjureARegular()
    {
        Play(true);
        Level(5);
        var regular = Hire(Card);
        Select();
        // The flag is set before the machine tap, so the use queued by that tap is the one
        // expected to injure the regular.
        regular.Injury.ForceInjuryOn = true;
        CollectCoins();
        Host.Tap(Machine + "/Machine(Clone)");
        return regular;
    }

    // A regular queued after the seat for a machine that the player has picked up, then sold.
    private static RegularCustomer SellAMachineQueuedForARegular()
    {
        Play(true);
        var regular = Hire(Card);
        Select();
        Host.Tap(Seat);
        // The test waits until the machine is available, because the 1.3 second hold on it only
        // picks it up into the EntityPlacer then.
        var machine = Host.Find(Machine + "#2").GetComponent<UsableEntityView>();
        Until(() => machine.IsAvailable);
        Host.Tap(Machine + "#2/Machine(Clone)", 1.3f);
        Host.Tap("EntityPlacer/Machine(Clone)");
        Host.Tap("EntityPlacer/ConfirmWidget(Clone)/Delete");
        Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        // Assert.False on a Unity object passes once it is destroyed, so this confirms the sale
        // removed the machine.
        Assert.False(machine);
        // Two commands remain, the seat use and the use of the machine just sold, which the two
        // tests below cancel or carry through a restart.
        Assert.Equal(2, regular.Commands.Count);
        return regular;
    }

    [Fact]
    public void CustomersArriveTrainPayRestAndLeave()
    {
        Play();
        // rested counts uses of the first furniture, and left counts removals from the director's
        // customer list.
        int rested = 0, left = 0;
        Gym.AllFurnitureViews.First().OnUsed().Subscribe(_ => rested++);
        Director.Customers.ObserveRemove().Subscribe(_ => left++);
        // These timings pin down the arrival: no customer is present at 12 seconds, and exactly
        // one is present by 15 seconds.
        Run(12f);
        Assert.Empty(Director.Customers);
        Run(3f);
        Assert.Single(Director.Customers);
        Run(30f);
        Assert.True(Coins > 0);
        CollectCoins();
        Engine.Run(120f, 0.1f);
        Assert.True(rested > 0 && left > 0);
    }

    // Two ascensions bring customers of stamina tier 3, whom the first tier's sofa cannot serve: the furniture that
    // unlocks with that tier's level rests them, and they go on training.
    [Fact]
    public void AfterTwoAscensionsCustomersRestOnTheFurnitureOfTheirTierAndTrain()
    {
        Play();
        // 40 crowns pays both ascensions, since the costs EconomyTests shows are 10 and then 30.
        Service<ICrownsService>().Crowns.Value = 40;
        Host.Tap("HUD/AscensionButton");
        Host.Tap("HUD/Ascension/Window/Ascend");
        Host.Tap("HUD/Ascension/Window/Ascend");
        Host.Tap("HUD/Ascension/Window/Close");
        Level(8);
        // Single throws unless exactly one furniture unlocks at level 8, so the settings must hold
        // one such item.
        var furniture = Service<ISettingsService>().GetFurniture().Single(f => f.Purchasable.LevelUnlocked == 8);
        Gym.CreateEntityInsideGymAt(furniture, new Vector3(3f, 0f, 1f), Quaternion.identity);
        int rested = 0;
        Gym.AllFurnitureViews.Single(f => f.Furniture == furniture).OnUsed().Subscribe(_ => rested++);
        Run(40f);
        Assert.True(Coins > 0);
        CollectCoins();
        Engine.Run(120f, 0.1f);

        Assert.True(rested > 0 && Coins > 0);
        // The tier's customer stamina type must equal the stamina type the placed furniture
        // restores, which is why this furniture and not the first sofa serves them.
        Assert.Equal(Service<IAscensionService>().GetCustomerStamina().Type, furniture.Usable.StaminaChange.Type);
    }

    [Fact]
    public void WithNoFreeMachineACustomerGrowsDissatisfiedSaysSoAndLeaves()
    {
        Play();
        // ToList copies the views first, so removing entities does not change the collection being
        // enumerated.
        foreach (var machine in Gym.AllEquipmentViews.ToList()) Service<Gym>().RemoveEntity(machine.gameObject);
        Run(20f);
        var customer = Director.Customers.Single();
        Assert.Equal(ComicsBubbleType.DissatisfactionNoEquipment, customer.ComicsBubble.GetComponent<ComicsBubble>().IsActive.Value);
        // The range means satisfaction has fallen from full but the customer has not yet given up.
        Assert.InRange(customer.Satisfaction, 0.1f, 0.99f);
        Engine.Run(30f, 0.1f);
        Assert.False(customer);
    }

    [Fact]
    public void ABubbleQueuedBehindAnotherLeavesTheShownBubbleActive()
    {
        Play();
        Until(() => Director.Customers.Any());
        var bubble = Director.Customers.First().ComicsBubble.GetComponent<ComicsBubble>();
        bubble.ShowSatisfaction();
        ComicsBubbleType? shown = bubble.IsActive.Value;
        Assert.NotNull(shown);
        // A second bubble requested while one is showing is queued, so IsActive keeps the type
        // shown first.
        bubble.ShowDissatisfactionBubbleNoEquipment();
        Assert.Equal(shown, bubble.IsActive.Value);
    }

    [Fact]
    public void MaxCustomersFollowsTheLevelAndTheChosenConsumable()
    {
        Play();
        // At level 1 the HUD shows a maximum of 3 customers; at level 5 the maximum becomes 5.
        // Choosing the Exclusivity consumable changes the value again, and the HUD label must
        // follow it.
        Assert.Equal("3", Text("HUD/MaxCustomers/Amount").Trim());
        Level(5);
        Assert.Equal(5, Director.MaxCustomers.Value);
        Service<IConsumableTracker>().ChosenConsumableType.Value = ConsumableType.Exclusivity;
        Assert.NotEqual(5, Director.MaxCustomers.Value);
        Assert.Equal(Director.MaxCustomers.Value.ToString(), Text("HUD/MaxCustomers/Amount").Trim());
    }

    [Fact]
    public void TappingTheSpeedUpButtonFinishesAUseAtOnce()
    {
        Play();
        Run(20f);
        var customer = Director.Customers.Single();
        Until(() => customer.IsSpeedUpButtonEnabled.Value);
        // The countdown must still exceed one second, so the coins checked below come from the
        // speed-up and not from the use ending on its own.
        Assert.True(customer.StateEquipmentUse.UsageCountdown.Value > 1f);
        Host.Tap("WorldUIContainer/WorldUI/SpeedUp");
        Run(0.5f);
        Assert.True(Coins > 0);
        Assert.Equal(1, Director.TotalSpeedUps.Value);
    }

    [Fact]
    public void CustomersTrainingWhenSavedAreBackOnTheirMachinesAfterLoading()
    {
        Play();
        Run(16f);
        var use = Director.Customers.Single().StateEquipmentUse;
        // The test waits until the countdown is running, so the recorded value is from a use in
        // progress.
        Until(() => use.UsageCountdown.Value > 0f);
        Vector3 machine = use.Target.transform.position;
        float left = use.UsageCountdown.Value;

        Restart(5f, 10); // walk-in customers are saved from level 10

        // The customers are new objects after loading, so the same one is found by the position of
        // the machine it was using.
        var back = Director.Customers.Single(c => c.StateEquipmentUse.Target && c.StateEquipmentUse.Target.transform.position == machine);
        // The 5 seconds away plus the startup run should lower the countdown by 4 to 8 seconds.
        // For example, a recorded 20 must read between 12 and 16.
        Assert.InRange(back.StateEquipmentUse.UsageCountdown.Value, left - 8f, left - 4f);
    }

    [Fact]
    public void HiringARegularPaysItsPriceAndIsRefusedWhenTooPoorOrBelowItsLevel()
    {
        Play();
        Host.Tap("HUD/Regulars/Open");
        Host.Tap("HUD/Regulars/Drawer/Hire");
        Assert.Equal("LEVEL 3", Text(Card + "#2/Lock/Text"));
        Assert.False(Host.Find(Card + "#2/HireRetire").GetComponent<Button>().interactable);
        // With no coins the first card hires nobody; the confirmation dialog it leaves open is
        // declined.
        Host.Tap(Card + "/HireRetire");
        Assert.Empty(Director.RegularCustomers);
        Host.Tap("HUD/ConfirmationDialog/Window/No");

        Service<ICoinsService>().Add(CoinsVerb.Reward, 150, false);
        Host.Tap(Card + "/HireRetire");
        // 150 coins minus the hire leaves 50, so this card costs 100 coins.
        Assert.Equal(50, Service<ICoinsService>().Coins.Value);
        Assert.Equal(Text(Card + "/Name"), Text("HUD/Regulars/Drawer/Viewport/Slots/Slot(Clone)/Name"));

        Level(12);
        Service<IGemsService>().Add(3000);
        long coins = Service<ICoinsService>().Coins.Value;
        Host.Tap(Card + "#6/HireRetire");
        // 3000 gems fall to 500 while coins stay the same, so the sixth card is priced at 2500
        // gems.
        Assert.Equal(500, Service<IGemsService>().Gems.Value);
        Assert.Equal(coins, Service<ICoinsService>().Coins.Value);
    }

    [Fact]
    public void ARegularRunsQueuedCommandsCancelsThemAndTrainsAloneWithoutAny()
    {
        Play();
        var regular = Hire(Card);
        Select();
        Assert.Equal(regular.Name.ToUpper(), Text(Panel + "Info/Name"));
        int rested = 0, trained = 0;
        Gym.AllFurnitureViews.First().OnUsed().Subscribe(_ => rested++);
        regular.Stats.OnChanged.Subscribe(_ => trained++);

        Host.Tap(Seat);
        Host.Tap("GymLayout/Floor1/Floor(Clone)#6/Tile(Clone)");
        // The seat tap queues a Use, and the tile tap queues a GoTo after it; the panel lists them
        // in queue order as Command1 and Command2.
        Assert.Equal(new[] { "Use", "GoTo" }, regular.Commands.Select(c => c.Name));
        Assert.Equal("GOTO", Text(Panel + "Queue/Commands/Command2/Time"));
        Host.Tap(Panel + "Queue/Commands/Command2/Cancel");
        Assert.Equal(new[] { "Use" }, regular.Commands.Select(c => c.Name));
        Run(5f);
        // After 5 seconds the first command's label is a mm:ss countdown between zero and seven
        // seconds.
        Assert.Matches("00:0[0-7]", Text(Panel + "Queue/Commands/Command1/Time"));

        Run(15f);
        Assert.Equal(1, rested);
        Assert.Empty(regular.Commands);
        // Once the seat is used and the queue is empty, the stats have not changed yet; the next
        // 40 seconds show the regular training on its own.
        Assert.Equal(0, trained);
        Run(40f);
        Assert.True(trained > 0);
    }

    [Fact]
    public void ClosingTheSelectedRegularsPanelAlsoClosesItsCommandQueue()
    {
        Play();
        Hire(Card);
        Select();
        Assert.NotNull(Host.Find(Panel + "Queue/Commands"));
        Host.Tap(Panel + "Info/Close");
        Assert.Null(Host.Find(Panel + "Queue/Commands"));
    }

    [Fact]
    public void AnInjuredRegularQueuesAtTheMassageBedAndHealsAtOnceForGems()
    {
        var regular = InjureARegular();
        Run(40f);

        // After 40 seconds the injured regular is first in the massage bed's queue. The countdown
        // text reads between 49:00 and 50:00, so healing has only just begun.
        Assert.Same(regular, Gym.MasseuseBed.RegularQueue[0]);
        Assert.Equal("Injured", Text(Panel + "Stats/Injury/Label"));
        Assert.Matches("^(49:[0-5][0-9]|50:00)$", Text(Panel + "Stats/Injury/Countdown"));
        Service<IGemsService>().Add(5);
        Host.Tap(Panel + "Stats/Injury/SpeedUp");
        Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        Run(3f);

        // 5 gems minus the heal leaves 3, so healing at once costs 2 gems here.
        Assert.Equal(3, Service<IGemsService>().Gems.Value);
        Assert.False(regular.Injury.Injury.Value);
        Assert.Null(Host.Find(Panel + "Stats/Injury"));
    }

    [Fact]
    public void AnInjuredRegularGoesBackToHealFirstWhenTheGameStartsAgain()
    {
        var regular = InjureARegular();
        Host.Tap(Seat);
        // The test waits until the heal button appears, which means the injury has happened,
        // before restarting with the seat still queued.
        Until(() => Host.Find(Panel + "Stats/Injury/SpeedUp") != null);
        Restart(0f, 4); // below the injury level: the machine still queued cannot injure it again

        regular = Director.RegularCustomers.Single();
        Select();
        Run(3f);
        var countdown = Text(Panel + "Stats/Injury/Countdown");
        Run(2f);
        // Two countdown readings 2 seconds apart must differ, so the healing countdown is running
        // again after the load.
        Assert.NotEqual(countdown, Text(Panel + "Stats/Injury/Countdown"));
        Service<IGemsService>().Add(5);
        Host.Tap(Panel + "Stats/Injury/SpeedUp"); // HEAL NOW
        Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        Run(60f);

        Assert.False(regular.Injury.Injury.Value);
        Assert.Empty(regular.Commands);
    }

    [Fact]
    public void ARetiredRegularLeavesAndIsNotOfferedAgain()
    {
        Play();
        Level(3);
        Hire(Card);
        var second = Hire(Card + "#2");
        Host.Tap("HUD/Regulars/Drawer/Hire");
        // The first card's button is disabled because that regular is already hired; the second
        // card's button now retires the second regular.
        Assert.False(Host.Find(Card + "/HireRetire").GetComponent<Button>().interactable);
        Host.Tap(Card + "#2/HireRetire");
        Run(30f);

        Assert.False(second);
        // The retired name is kept in the cloud save's regular shop state, and it must not appear
        // anywhere in the text Host.Show returns.
        Assert.Contains(second.Name, Service<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame.RegularShopControllerState.RetiredRegularNames);
        Assert.DoesNotContain(second.Name, Host.Show());
    }

    [Fact]
    public void SelectingAMachineFurnitureOrDecorationShowsItsPanel()
    {
        Play();
        Host.Tap(Machine + "/Machine(Clone)");
        Assert.Equal("TREADMILL", Text("HUD/EntitySelection/EquipmentPanel/Name"));
        Assert.Equal("10", Text("HUD/EntitySelection/EquipmentPanel/CoinsPerUse"));
        Run(2f);
        Host.Tap(Seat);
        Assert.Equal("SOFA", Text("HUD/EntitySelection/FurniturePanel/Name"));
        Assert.Equal("20%", Text("HUD/EntitySelection/FurniturePanel/Retention"));
        Run(2f);
        Host.Tap("Decorations/Floor1/Fixture(Clone)/Reception(Clone)");
        Assert.Equal("RECEPTION", Text("HUD/EntitySelection/DecorationPanel/Name"));
        // Selecting a decoration replaces the furniture panel, so only one entity panel exists at
        // a time.
        Assert.Null(Host.Find("HUD/EntitySelection/FurniturePanel"));
    }

    [Fact]
    public void ARegularsQueueIsCarriedOutWhileTheGameIsClosed()
    {
        Play(true);
        var regular = Hire(Card);
        Select();
        Host.Tap(Seat);
        Host.Tap(Machine + "#2/Machine(Clone)");
        Host.Tap("GymLayout/Floor1/Floor(Clone)#6/Tile(Clone)");
        // The queue holds three commands in tap order: the seat use, the second machine's use and
        // a GoTo to the tile.
        Assert.Equal(3, regular.Commands.Count);
        // Strength XP plus Strength is taken as one figure, so a level-up that resets the XP still
        // counts as a change.
        int xp = regular.Stats.StrengthXP + regular.Stats.Strength;

        Restart(600f, 2);

        regular = Director.RegularCustomers.Single();
        Assert.Empty(regular.Commands);
        Assert.NotEqual(xp, regular.Stats.StrengthXP + regular.Stats.Strength);
        // After 600 seconds away the whole queue is carried out, and the regular stands within 0.6
        // of (3, 0, 1), where the final GoTo left it.
        Assert.InRange((regular.Position - new Vector3(3f, 0f, 1f)).magnitude, 0f, 0.6f);
    }

    [Fact]
    public void CancellingAUseFreesItsMachineButAUseInProgressCannotBeCancelled()
    {
        Play(true);
        var regular = Hire(Card);
        Select();
        Host.Tap(Seat);
        Host.Tap(Machine + "#2/Machine(Clone)");
        // Commands[1] is the second machine's use, since index 0 is the seat use queued first.
        var machine = (UsableEntityView)regular.Commands[1].EntityView;
        Assert.True(machine.IsReservedFor(regular));
        Host.Tap(Panel + "Queue/Commands/Command2/Cancel");
        Assert.False(machine.IsReservedFor(regular));

        Until(() => regular.StateEquipmentUse.IsUsingEquipment);
        // The seat use is in progress by now, so cancelling it leaves the one remaining command
        // untouched.
        Host.Tap(Panel + "Queue/Commands/Command1/Cancel");
        Assert.Single(regular.Commands);
    }

    [Fact]
    public void CancellingTheUseOfASoldMachineDropsItFromTheQueue()
    {
        var regular = SellAMachineQueuedForARegular();
        // Command2 is the use of the machine that no longer exists; cancelling it must leave only
        // the seat use.
        Host.Tap(Panel + "Queue/Commands/Command2/Cancel");
        Assert.Single(regular.Commands);
    }

    [Fact]
    public void ARegularQueuedForASoldMachineIsBackAfterARestart()
    {
        SellAMachineQueuedForARegular();
        Restart(0f, 2);
        // The regular whose queue named a sold machine must still load back as the one regular.
        Assert.Single(Director.RegularCustomers);
    }
}

using System.Linq;
using EntitySelection;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Walk-in customers, regulars and the selection panels (issues 10, 11).
public class CustomerTests : GameTest
{
    private const string Shop = "HUD/RegularShop/Window/Items/Content/Regular(Clone)", Panel = "HUD/RegularSelection/Panel/";
    private static VisitDirector Director => Service<VisitDirector>();
    private static IGymService Gym => Service<IGymService>();
    private static int Coins => Gym.AllEquipmentViews.Sum(e => e.CoinsToCollect.Value);
    private static string Text(string path) => Host.Find(path)?.GetComponent<Text>().text;
    private static string Card(int n) => Shop + (n > 1 ? "#" + n : "");

    private static void Play()
    {
        StartGame();
        Engine.Run(2f, Host.Frame);
        Host.Tap("HUD/Focus/Base/Next");
        Host.Tap("HUD/DialogBox/Window/Close");
    }

    // Past the tutorial's step that holds the game until the first coins are collected.
    private static void PlayPastCoins()
    {
        Play();
        Engine.Run(40f, Host.Frame);
        CollectCoins();
    }

    private static void CollectCoins()
    {
        Host.Tap("Equipment/Floor1/GymEquipment(Clone)/CoinsCollect");
        Host.Tap("Equipment/Floor1/GymEquipment(Clone)#2/CoinsCollect");
    }

    // The game is closed (it saves), the server's clock goes on for a while, and the game starts again.
    private static void Restart(float away)
    {
        Service<ILevelXPService>().Level.Value = 2; // a save below level 2 is not kept
        Engine.Pause(true);
        Engine.RegisterScene("Away", () => { });
        Open("Away");
        Engine.Run(away, 1f);
        StartGame();
    }

    private static RegularCustomer Hire(int card)
    {
        Service<ICoinsService>().Add(CoinsVerb.Reward, 1000, false);
        Host.Tap("HUD/Regulars/Open");
        Host.Tap("HUD/Regulars/Drawer/Hire");
        Host.Tap(Card(card) + "/HireRetire");
        Host.Tap("HUD/RegularShop/Window/Close");
        return Director.RegularCustomers.Last();
    }

    // Selects the first regular in the drawer and lets the camera settle on it.
    private static RegularCustomer Select()
    {
        Host.Tap("HUD/Regulars/Drawer/Viewport/Slots/Slot(Clone)");
        Engine.Run(2f, Host.Frame);
        return Service<IEntitySelectionService>().SelectedRegularCustomer;
    }

    [Fact]
    public void CustomersArriveTrainPayRestAndLeave()
    {
        Play();
        int rested = 0, left = 0;
        Gym.AllFurnitureViews.First().OnUsed().Subscribe(_ => rested++);
        Director.Customers.ObserveRemove().Subscribe(_ => left++);
        Engine.Run(12f, Host.Frame);
        Assert.Empty(Director.Customers);
        Engine.Run(3f, Host.Frame);
        Assert.Single(Director.Customers);

        Engine.Run(30f, Host.Frame);
        Assert.True(Coins > 0);
        CollectCoins();
        Engine.Run(120f, 0.1f);

        Assert.True(rested > 0);
        Assert.True(left > 0);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MaxCustomersFollowsTheLevelAndTheChosenConsumable()
    {
        Play();
        Assert.Equal("3", Text("HUD/MaxCustomers/Amount").Trim());
        Service<ILevelXPService>().Level.Value = 5;
        Assert.Equal(5, Director.MaxCustomers.Value);
        Service<IConsumableTracker>().ChosenConsumableType.Value = ConsumableType.Exclusivity;
        Assert.NotEqual(5, Director.MaxCustomers.Value);
        Assert.Equal(Director.MaxCustomers.Value.ToString(), Text("HUD/MaxCustomers/Amount").Trim());
    }

    [Fact]
    public void TappingTheSpeedUpButtonFinishesAUseAtOnce()
    {
        Play();
        Engine.Run(20f, Host.Frame);
        var customer = Director.Customers.Single();
        while (!customer.IsSpeedUpButtonEnabled.Value) Engine.Step(Host.Frame);
        Assert.True(customer.StateEquipmentUse.UsageCountdown.Value > 1f);

        Assert.Equal("", Host.Tap("WorldUIContainer/WorldUI/SpeedUp"));
        Engine.Run(0.5f, Host.Frame);

        Assert.True(Coins > 0);
        Assert.Equal(1, Director.TotalSpeedUps.Value);
    }

    [Fact]
    public void HiringARegularPaysItsPriceAndIsRefusedWhenTooPoorOrBelowItsLevel()
    {
        Play();
        Host.Tap("HUD/Regulars/Open");
        Host.Tap("HUD/Regulars/Drawer/Hire");
        Assert.Equal("LEVEL 3", Text(Card(2) + "/Lock/Text"));
        Assert.False(Host.Find(Card(2) + "/HireRetire").GetComponent<Button>().interactable);
        Host.Tap(Card(1) + "/HireRetire");
        Assert.Empty(Director.RegularCustomers);
        Host.Tap("HUD/ConfirmationDialog/Window/No");

        Service<ICoinsService>().Add(CoinsVerb.Reward, 150, false);
        Host.Tap(Card(1) + "/HireRetire");
        Assert.Equal(50, Service<ICoinsService>().Coins.Value);
        Assert.Equal("RETIRE", Text(Card(1) + "/HireRetire/Text"));
        Assert.Equal(Text(Card(1) + "/Name"), Text("HUD/Regulars/Drawer/Viewport/Slots/Slot(Clone)/Name"));

        Service<ILevelXPService>().Level.Value = 12;
        Service<IGemsService>().Add(3000);
        long coins = Service<ICoinsService>().Coins.Value;
        Host.Tap(Card(6) + "/HireRetire");
        Assert.Equal("VIP", Text(Card(6) + "/VIP"));
        Assert.Equal(500, Service<IGemsService>().Gems.Value);
        Assert.Equal(coins, Service<ICoinsService>().Coins.Value);
        Assert.Equal(2, Director.RegularCustomers.Count);
    }

    [Fact]
    public void ARegularRunsQueuedCommandsCancelsThemAndTrainsAloneWithoutAny()
    {
        Play();
        var regular = Hire(1);
        Engine.Run(5f, Host.Frame);
        Assert.Same(regular, Select());
        Assert.Equal(regular.Name.ToUpper(), Text(Panel + "Info/Name"));
        int rested = 0, trained = 0;
        Gym.AllFurnitureViews.First().OnUsed().Subscribe(_ => rested++);
        regular.Stats.OnChanged.Subscribe(_ => trained++);

        Host.Tap("Equipment/Floor1/Furniture(Clone)/Seat(Clone)");
        Host.Tap("GymLayout/Floor1/Floor(Clone)#6/Tile(Clone)");
        Assert.Equal(new[] { "Use", "GoTo" }, regular.Commands.Select(c => c.Name));
        Assert.Equal("GOTO", Text(Panel + "Queue/Commands/Command2/Time"));
        Host.Tap(Panel + "Queue/Commands/Command2/Cancel");
        Assert.Equal(new[] { "Use" }, regular.Commands.Select(c => c.Name));

        Engine.Run(20f, Host.Frame);
        Assert.Equal(1, rested);
        Assert.Empty(regular.Commands);
        Assert.Equal(0, trained);
        Engine.Run(40f, Host.Frame);
        Assert.True(trained > 0);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnInjuredRegularQueuesAtTheMassageBedAndHealsAtOnceForGems()
    {
        PlayPastCoins();
        Service<ILevelXPService>().Level.Value = 5;
        Host.Tap("HUD/DialogBox/Window/Close");
        var regular = Hire(1);
        Engine.Run(5f, Host.Frame);
        Select();
        regular.Injury.ForceInjuryOn = true;
        CollectCoins();
        Host.Tap("Equipment/Floor1/GymEquipment(Clone)/Machine(Clone)");
        Engine.Run(40f, Host.Frame);

        Assert.True(regular.Injury.Injury.Value);
        Assert.Same(regular, Gym.MasseuseBed.RegularQueue[0]);
        Assert.Equal("Injured", Text(Panel + "Stats/Injury/Label"));
        Assert.InRange(regular.Injury.RecoveryTime.Value, 2900f, 2999f);
        Service<IGemsService>().Add(5);
        Host.Tap(Panel + "Stats/Injury/SpeedUp");
        Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        Engine.Run(3f, Host.Frame);

        Assert.Equal(3, Service<IGemsService>().Gems.Value);
        Assert.False(regular.Injury.Injury.Value);
        Assert.Null(Host.Find(Panel + "Stats/Injury"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARetiredRegularLeavesAndIsNotOfferedAgain()
    {
        Play();
        Service<ILevelXPService>().Level.Value = 3;
        Host.Tap("HUD/DialogBox/Window/Close");
        Hire(1);
        var second = Hire(2);
        Host.Tap("HUD/Regulars/Drawer/Hire");
        Assert.False(Host.Find(Card(1) + "/HireRetire").GetComponent<Button>().interactable);

        Host.Tap(Card(2) + "/HireRetire");
        Engine.Run(30f, Host.Frame);

        Assert.Single(Director.RegularCustomers);
        Assert.False(second);
        Assert.Contains(second.Name, Service<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame.RegularShopControllerState.RetiredRegularNames);
        Assert.DoesNotContain(second.Name, Host.Show());
    }

    [Fact]
    public void SelectingAMachineFurnitureOrDecorationShowsItsPanel()
    {
        Play();
        Host.Tap("Equipment/Floor1/GymEquipment(Clone)/Machine(Clone)");
        Assert.Equal("TREADMILL", Text("HUD/EntitySelection/EquipmentPanel/Name"));
        Assert.Equal("10", Text("HUD/EntitySelection/EquipmentPanel/CoinsPerUse"));
        Assert.Null(Host.Find("HUD/EntitySelection/FurniturePanel"));

        Engine.Run(2f, Host.Frame);
        Host.Tap("Equipment/Floor1/Furniture(Clone)/Seat(Clone)");
        Assert.Equal("SOFA", Text("HUD/EntitySelection/FurniturePanel/Name"));
        Assert.Equal("20%", Text("HUD/EntitySelection/FurniturePanel/Retention"));
        Assert.Null(Host.Find("HUD/EntitySelection/EquipmentPanel"));

        Engine.Run(2f, Host.Frame);
        Host.Tap("Decorations/Floor1/Fixture(Clone)/Reception(Clone)");
        Assert.Equal("RECEPTION", Text("HUD/EntitySelection/DecorationPanel/Name"));
        Assert.Null(Host.Find("HUD/EntitySelection/FurniturePanel"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CustomersTrainingWhenSavedAreBackOnTheirMachinesAfterLoading()
    {
        Play();
        Engine.Run(25f, Host.Frame);
        var machine = Director.Customers.Single().StateEquipmentUse.Target;
        float left = Director.Customers.Single().StateEquipmentUse.UsageCountdown.Value;
        Assert.True(left > 3f);

        Restart(2f);
        var pd = Service<Cloud.ICloudLoadSaveService>().GetPlayerData();
        System.IO.File.WriteAllText("/tmp/cust/probe.txt", $"passed={pd.SecondsPassedSinceSave} saved={pd.SaveGame.CustomersState?.Length} machine={machine.transform.position} " + string.Join(" | ", Director.Customers.Select(c => c.Position + " " + (c.StateEquipmentUse.Target ? c.StateEquipmentUse.Target.transform.position.ToString() : "-") + " " + c.StateEquipmentUse.UsageCountdown.Value)));

        var back = Director.Customers.Single(c => c.StateEquipmentUse.Target && c.StateEquipmentUse.Target.transform.position == machine.transform.position);
        Assert.InRange(back.StateEquipmentUse.UsageCountdown.Value, left - 4f, left - 1f);
        Assert.True(Gym.AllEquipmentViews.Single(e => e.transform.position == machine.transform.position).InUse);
    }

    [Fact]
    public void ARegularsQueueIsCarriedOutWhileTheGameIsClosed()
    {
        PlayPastCoins();
        var regular = Hire(1);
        Engine.Run(5f, Host.Frame);
        Select();
        Host.Tap("Equipment/Floor1/Furniture(Clone)/Seat(Clone)");
        Host.Tap("Equipment/Floor1/GymEquipment(Clone)#2/Machine(Clone)");
        Host.Tap("GymLayout/Floor1/Floor(Clone)#6/Tile(Clone)");
        Assert.Equal(3, regular.Commands.Count);
        int xp = regular.Stats.StrengthXP + regular.Stats.SpeedXP + regular.Stats.Strength;

        Restart(600f);

        regular = Director.RegularCustomers.Single();
        Assert.Empty(regular.Commands);
        Assert.NotEqual(xp, regular.Stats.StrengthXP + regular.Stats.SpeedXP + regular.Stats.Strength);
        Assert.InRange((regular.Position - new Vector3(3f, 0f, 1f)).magnitude, 0f, 0.6f);
    }
}

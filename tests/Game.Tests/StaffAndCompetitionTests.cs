/*
 * These tests cover hiring staff through the headhunter, staff contracts and their bonuses, and
 * tournament competitions with their minigames and medals. Play starts a game, taps past the
 * welcome and its dialog, clears the focus and adds coins. Hire opens the headhunter if no card is
 * shown, pays the fee through OK, then hires a card for a contract length. Join hires a regular
 * and enters a competition from the tournament window, and PlayStrengthWell then plays the joined
 * strength round. Coin, gem and staff state is read from services, and labels are found by
 * hierarchy path.
 */
using System.Collections.Generic;
using System.Linq;
using Minigames;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StaffAndCompetitionTests : GameTest
{
    private const string Item = "HUD/Headhunter/Window/Scroller/Items/StaffItem(Clone)", Totem = "HUD/StaffSelection/Totem/", Window = "HUD/Tournament/Window/";
    private static long Coins => Service<ICoinsService>().Coins.Value;
    private static IStaffService Staff => Service<IStaffService>();
    private static string Text(string path) => Host.Find(path)?.GetComponent<Text>().text;
    /// <summary>
    /// Keeps only the digits of the cost label; for example, "Cost: 1200" gives 1200. It needs the
    /// fee dialog to be showing.
    /// </summary>
    private static long Fee => long.Parse(new string(Text("HUD/Headhunter/OpenDialog/Cost").Where(char.IsDigit).ToArray()));

    private static void Play(long coins)
    {
        StartGame();
        Host.Tap("HUD/Focus/Base/Next");
        Host.Tap("HUD/DialogBox/Window/Close");
        Service<Tutorial.IFocusService>().Unfocus();
        Service<ICoinsService>().Add(CoinsVerb.Reward, coins, false);
    }

    private static void Hire(string item, string length)
    {
        // Each call taps OK after opening, so the fee is paid whenever the open dialog is shown.
        if (Host.Find(Item) == null) Host.Tap("HUD/HeadhunterButton");
        Host.Tap("HUD/Headhunter/OpenDialog/OK");
        Host.Tap(item + "/Hire");
        Host.Tap(item + "/Options/" + length);
    }

    // A regular hired from the regulars' shop joins the strength competition (or the card given) from the tournament window.
    private static Competition Join(string card = "")
    {
        Host.Tap("HUD/Regulars/Drawer/Hire");
        Host.Tap("HUD/RegularShop/Window/Items/Content/Regular(Clone)/HireRetire");
        // Two seconds let the newly hired regular arrive before the tournament is opened.
        Engine.Run(2f);
        Host.Tap("HUD/TournamentButton");
        Host.Tap(Window + "Regulars/Regular(Clone)");
        // An empty card picks the first competition, strength; "#2" picks the second, the
        // treadmill speed round.
        Host.Tap(Window + "Competitions/Competition(Clone)" + card);
        Host.Tap(Window + "JoinPlay");
        // Returns the competition entered by the first regular customer.
        return Service<ICompetitionsService>().GetCompetition(Service<IVisitDirectorService>().RegularCustomers[0].Name);
    }

    // Plays the joined strength competition, stopping the pointer in the green zone on each of the three tries.
    private static void PlayStrengthWell()
    {
        Host.Tap(Window + "JoinPlay");
        Host.Tap("HUD/DialogBox/Window/Close");
        Host.Tap("MinigameStrength");
        Transform pointer = Host.Find("MinigameStrength/Pointer").transform;
        for (int attempt = 0; attempt < 3; attempt++)
        {
            float last, y = pointer.position.y;
            // Steps until the pointer is rising and one more step of the same size would reach y
            // 365 or above, then taps. For example, from 354 to 360 the prediction is 366, so it
            // stops.
            do { last = y; Engine.Step(Host.Frame); y = pointer.position.y; } while (y <= last || y + (y - last) < 365f);
            Host.Tap("MinigameStrength");
        }
        // Eight seconds let the round finish and its result dialog appear.
        Engine.Run(8f);
    }

    [Fact]
    public void HeadhunterOpensForItsFeeAndHiresACandidateForAContract()
    {
        Play(100000);
        long coins = Coins;
        Host.Tap("HUD/HeadhunterButton");
        long fee = Fee;
        Host.Tap("HUD/Headhunter/OpenDialog/OK");

        Assert.Equal(coins - fee, Coins);
        // The fifth card holds a personal trainer.
        Assert.Equal("PersonalTrainer", Text(Item + "#5/Job"));
        string name = Text(Item + "/Name");
        coins = Coins;
        Hire(Item, "Week");

        StaffContract contract = Staff.StaffContracts.Single();
        // The first card is a receptionist, and the contract records the card's name and the
        // chosen week.
        Assert.Equal((name, StaffType.Receptionist, ContractLength.Week), (contract.Name, contract.StaffType, contract.ContractLength));
        Assert.Equal(coins - contract.Cost, Coins);
        // A hired card's button changes to DISMISS.
        Assert.Equal("DISMISS", Text(Item + "/Hire/Text"));
        Assert.NotNull(Staff.GetStaffView<Receptionist>());
    }

    // The HUD button opens the fee dialog again after the window was paid for and closed.
    [Fact]
    public void TheHeadhunterOpensAgainAfterItsWindowWasClosed()
    {
        Play(100000);
        Host.Tap("HUD/HeadhunterButton");
        Host.Tap("HUD/Headhunter/OpenDialog/OK");
        Host.Tap("HUD/Headhunter/Window/Close");
        Assert.Null(Host.Find("HUD/Headhunter/Window"));

        Host.Tap("HUD/HeadhunterButton");
        (long coins, long fee) = (Coins, Fee);
        Host.Tap("HUD/Headhunter/OpenDialog/OK");
        Assert.Equal(coins - fee, Coins);
        Assert.NotNull(Host.Find(Item));
    }

    [Fact]
    public void TooFewCoinsKeepTheHeadhunterShutAndAnAwardedContractHiresForFree()
    {
        Play(0);
        Host.Tap("HUD/HeadhunterButton");
        Host.Tap("HUD/Headhunter/OpenDialog/OK");
        // With no coins, OK leaves the window shut.
        Assert.Null(Host.Find("HUD/Headhunter/Window"));

        // Adding exactly the fee opens the window and leaves 0 coins. The awarded contract then
        // makes the month hire free, so the balance stays at 0.
        Service<ICoinsService>().Add(CoinsVerb.Reward, Fee, false);
        Staff.AwardContractReward(ContractLength.Month);
        Hire(Item + "#2", "Month");

        Assert.Equal(0, Coins);
        Assert.Equal(ContractLength.Month, Staff.GetContractFor(StaffType.Barista).ContractLength);
        // Hiring uses up the awarded contract.
        Assert.Empty(Staff.AwardedContracts);
    }

    [Fact]
    public void SelectedTrainerExtendsTheContractTrainsHarshAndFollowsTheAssignedRegular()
    {
        Play(100000);
        Hire(Item + "#5", "Day");
        Host.Tap("HUD/Regulars/Drawer/Hire");
        Host.Tap("HUD/RegularShop/Window/Items/Content/Regular(Clone)/HireRetire");
        Engine.Run(2f);
        // Tapping the hired trainer in the world opens the totem menu used below.
        Host.Tap("PersonalTrainer(Clone)");
        StaffContract contract = Staff.GetContractFor(StaffType.PersonalTrainer);
        (double left, long coins) = (contract.TimeLeft.Value, Coins);

        foreach (string button in new[] { "Extend", "Extensions/Week", "Extensions/WeekConfirm", "TrainingStyle", "TrainingStyles/Harsh", "Assign", "Assignment/Regulars/Regular(Clone)" })
            Assert.Equal("", Host.Tap(Totem + button));

        Assert.Equal(coins - contract.ExtensionCosts[ContractLength.Week], Coins);
        // A week adds 7*86400 seconds, allowing one second of countdown during the taps.
        Assert.InRange(contract.TimeLeft.Value - left, 7 * 86400 - 1, 7 * 86400);
        Assert.Equal(TrainingStyle.Harsh, Staff.PersonalTrainerTrainingStyle);
        Assert.Null(Host.Find(Totem + "TrainingStyles/Normal/Check"));
        Assert.Equal(Service<IVisitDirectorService>().RegularCustomers[0].Name, Staff.GetAssigneeForTrainer().Name);
        Assert.NotNull(Host.Find(Totem + "Assignment/Regulars/Regular(Clone)/Check"));
    }

    // The receptionist brings the next customer sooner by her contract's value, until Internship Days switch staff bonuses off.
    [Fact]
    public void HiredStaffWorkAtTheirStationsAndGiveTheirBonusButNotDuringInternshipDays()
    {
        Play(100000);
        Service<IGemsService>().Add(10);
        Hire(Item, "Week");
        var customers = Service<IVisitDirectorService>().Customers;
        var waits = new List<float>();
        float last = Time.time;
        // last is reset on every removal and every addition, so each entry in waits is the time
        // from the previous change to the next arrival.
        customers.ObserveRemove().Subscribe(_ => last = Time.time);
        customers.ObserveAdd().Subscribe(_ => { waits.Add(Time.time - last); last = Time.time; });
        Engine.Run(30f);

        Vector3 station = Service<IGymService>().Reception.StaffPos.position;
        Assert.InRange(Vector3.Distance(Staff.GetStaffView<Receptionist>().transform.position, station), 0f, 1f);
        float rate = Service<ISettingsService>().Load<VisitDirectorSettings>().BaseSpawnRate;
        // The second wait equals half the base spawn rate minus the receptionist contract's Value,
        // to one decimal. For example, with rate 10 and value 2 it is 3.
        Assert.Equal(rate / 2 - Staff.GetContractFor(StaffType.Receptionist).Value, waits[1], 1);

        Service<IConsumableTracker>().Purchase<InternshipDays>();
        Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        Engine.Run(150f);
        // After Internship Days, the final wait is the full base rate with no staff bonus.
        Assert.Equal(rate, waits.Last(), 1);
    }

    [Fact]
    public void DismissedOrExpiredStaffLeaveTheGym()
    {
        Play(100000);
        Hire(Item, "Day");
        Hire(Item + "#2", "Day");
        // Dismisses the receptionist on the first card through the confirmation dialog.
        Host.Tap(Item + "/Hire");
        Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        // One second left on the barista contract makes it expire within the two-second run.
        Staff.GetContractFor(StaffType.Barista).TimeLeft.Value = 1;
        Engine.Run(2f);

        Assert.Empty(Staff.StaffContracts);
        Assert.Empty(Staff.StaffMemberViews);
        // A further minute lets the dismissed views leave and be destroyed.
        Engine.Run(60f);
        Assert.Empty(Staff.DismissedStaffMemberViews);
        Assert.Null(Host.Find("Receptionist(Clone)") ?? Host.Find("Barista(Clone)"));
    }

    [Fact]
    public void TournamentListsTheOpenCompetitionsAndARegularJoinsAndPlaysStrength()
    {
        Play(100000);
        Host.Tap("HUD/TournamentButton");
        // The open competitions are listed in this order: bench press first, treadmill second.
        Assert.Equal(new[] { "BenchPress", "Treadmill" }, new[] { "", "#2" }.Select(n => Text(Window + "Competitions/Competition(Clone)" + n + "/EquipmentName")));
        Host.Tap(Window + "Close");
        Competition competition = Join();
        Assert.Equal("PLAY", Text(Window + "JoinPlay/Text"));

        PlayStrengthWell();

        // Three well-timed tries score 30 points.
        Assert.EndsWith("scored 30 points. Final result: " + competition.Result, Text("HUD/DialogBox/Window/Content/MessageBox(Clone)/Description"));
        var server = Service<Cloud.ICloudLoadSaveService>().GetRequest<GetCompetitionsRequest>();
        // Fetches competitions from the server again; the stored result must match the local one.
        server.Execute(1);
        Engine.Step(Host.Frame);
        Assert.Equal(competition.Result, server.Data.Single(c => c.ID == competition.ID).Result);
        Host.Tap("HUD/TournamentButton");
        // After playing, the Play button is no longer interactable.
        Assert.False(Host.Find(Window + "JoinPlay").GetComponent<Button>().interactable);
    }

    // A floaty tapped while a drawn line runs under it scores a hit; one tapped away from the lines scores nothing.
    [Fact]
    public void SpeedScoresOnlyAFloatyTappedOnALine()
    {
        Play(100000);
        Join("#2");
        Host.Tap(Window + "JoinPlay");
        Host.Tap("HUD/DialogBox/Window/Close");
        Host.Tap("MinigameSpeed");
        Engine.Run(4.5f); // the first line is drawing, the second not yet
        Transform floaty = Host.Find("MinigameSpeed/Floaties/Floaty").transform;
        // Moves the floaty onto the collider of the line being drawn, so the tap lands on a line.
        floaty.position = Host.Find("MinigameSpeed/LineColliders").GetComponentInChildren<SegmentCollider>().transform.position;
        Host.Tap("MinigameSpeed/Floaties/Floaty");
        // After the first tap, a further floaty exists as Floaty(Clone).
        floaty = Host.Find("MinigameSpeed/Floaties/Floaty(Clone)").transform;
        floaty.localPosition = new Vector3(3.5f, 2.5f, 0f); // far ahead of the first line
        Host.Tap("MinigameSpeed/Floaties/Floaty(Clone)");
        Engine.Run(90f);

        // Only the on-line tap scores, for 5 points.
        Assert.Contains("scored 5 points", Text("HUD/DialogBox/Window/Content/MessageBox(Clone)/Description"));
    }

    // A Speed line grows as far in a sixth of a second of 60 frames a second as in one of 30 frames a second.
    [Fact]
    public void SpeedLinesGrowWithTimeNotFrames()
    {
        Play(100000);
        Join("#2");
        Host.Tap(Window + "JoinPlay");
        Host.Tap("HUD/DialogBox/Window/Close");
        Host.Tap("MinigameSpeed");
        Engine.Run(4.5f);
        BoxCollider drawn = Host.Find("MinigameSpeed/LineColliders").GetComponentInChildren<BoxCollider>(); // the first line's growing segment
        float last;
        do { last = drawn.size.y; Engine.Step(Host.Frame); } while (drawn.size.y >= last); // until a new segment starts
        // One 60 fps step into the new segment gives a fresh baseline.
        Engine.Step(1f / 60f);
        float start = drawn.size.y;
        Engine.Run(1f / 6f, 1f / 60f);
        float middle = drawn.size.y;
        Engine.Run(1f / 6f, 1f / 30f);

        // Growth over the same time at 30 fps must nearly equal growth at 60 fps, with a ratio
        // between 0.8 and 1.1.
        Assert.InRange((drawn.size.y - middle) / (middle - start), 0.8f, 1.1f);
    }

    [Fact]
    public void PlayAttemptsCostCoinsThenGemsAndAtMostThreeAreSold()
    {
        Play(100000);
        Service<IGemsService>().Add(100);
        Competition competition = Join();
        var settings = Service<ISettingsService>().Load<CompetitionsSettings>();
        // The first attempt's coin price uses integer division. For example, 500 XP needed,
        // divider 10 and addition 20 give 70.
        int first = Service<ILevelXPService>().ExperienceNeeded / settings.FirstPlayAttemptDivider + settings.FirstPlayAttemptAddition;
        long coins = Coins;

        // Each of the three attempts shows its price and currency icon, then is bought through the
        // confirmation dialog.
        foreach (var (price, icon) in new[] { (first, "Coins"), (settings.SecondPlayAttemptGemsCost, "Gems"), (settings.ThirdPlayAttemptGemsCost, "Gems") })
        {
            Assert.Equal(price.ToString(), Text(Window + "BuyAttempt/Price"));
            Assert.NotNull(Host.Find(Window + "BuyAttempt/" + icon));
            Host.Tap(Window + "BuyAttempt");
            Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        }

        Assert.Equal((coins - first, 100 - settings.SecondPlayAttemptGemsCost - settings.ThirdPlayAttemptGemsCost), (Coins, Service<IGemsService>().Gems.Value));
        // Three purchases bring the attempts to 4.
        Assert.Equal((4, "4"), (competition.PlayAttempts, Text(Window + "PlayAttempts")));
        // After the third purchase, no further attempt is offered.
        Assert.Null(Host.Find(Window + "BuyAttempt"));
    }

    [Fact]
    public void AnEndedCompetitionShowsThePlacementsAndItsMedalCanBeDisplayed()
    {
        Play(100000);
        Competition competition = Join();
        // A score of 5000 sets the result, and an end time of 0.5 lets the round close during the
        // three-second run.
        Service<ICompetitionsService>().CalculateResultAndAddHistoryLog(competition, 5000);
        competition.CompetitionEnd.Value = 0.5;
        Engine.Run(3f);

        const string row = "HUD/CompetitionResults/Window/Placements/Placement(Clone)";
        Assert.Equal(("1.", competition.RegularCustomerName), (Text(row + "/Placement"), Text(row + "/RegularName")));
        Assert.NotNull(Host.Find(row + "/GoldMedal"));
        // The second row is a rival, and a fourth row exists.
        Assert.Equal("IronMike", Text(row + "#2/DisplayName"));
        Assert.NotNull(Host.Find(row + "#4"));
        var medals = Service<IMedalsService>();
        Assert.Equal(1, medals.MedalsEarned[Medal.Gold]);

        Decoration trophy = Service<ISettingsService>().GetDecorations().Single(d => d.Limitation == DecorationLimitation.GoldMedal);
        // Placing the gold trophy reserves the gold medal, and removing it frees the medal again.
        trophy.OnEntityPlaced();
        Assert.False(medals.CanReserveForDisplay(Medal.Gold));
        trophy.OnEntityRemoved();
        Assert.True(medals.CanReserveForDisplay(Medal.Gold));
    }

    // A new player's first regular, playing strength well, beats the weakest rival: the round ends while the game is
    // closed, the results show it third with the bronze medal, and the bronze trophy is for sale in the shop.
    [Fact]
    public void AWellPlayedCompetitionEndsInATopThreePlaceWhoseMedalUnlocksItsTrophy()
    {
        Play(100000);
        string name = Join().RegularCustomerName;
        PlayStrengthWell();
        Service<ILevelXPService>().Level.Value = 2; // the game saves from level 2, where the bronze trophy unlocks
        Engine.Pause(true);
        // A day passes with the game closed, and the round ends during it.
        Host.Closed(86400f);
        StartGame();
        Engine.Run(3f);

        const string row = "HUD/CompetitionResults/Window/Placements/Placement(Clone)#3";
        Assert.Equal(("3.", name), (Text(row + "/Placement"), Text(row + "/RegularName")));
        Assert.NotNull(Host.Find(row + "/BronzeMedal"));
        Host.Tap("HUD/CompetitionResults/Window/Close");
        Host.Tap("HUD/ShopButton");
        Host.Tap("HUD/Shop/Window/Tabs/Decoration");
        // The card index is the trophy's position in the decorations list plus one, so this relies
        // on the shop listing decorations in settings order.
        string card = "HUD/Shop/Window/Items/Content/ShopItem(Clone)#" + (Service<ISettingsService>().GetDecorations().FindIndex(d => d.Name == "BronzeTrophy") + 1);
        Assert.Equal("BronzeTrophy", Text(card + "/Content/Name"));
        Assert.True(Host.Find(card + "/Content/Buy").GetComponent<Button>().interactable);
    }

    // A game saved before the bronze trophy had a shop dot of its own still takes the bronze medal a competition gives.
    [Fact]
    public void AMedalForATrophyWithoutASavedDotIsStillEarned()
    {
        Play(100000);
        Join();
        PlayStrengthWell();
        // Removing the bronze trophy's dot entry reproduces a save that never had one.
        Service<IDotHighlightService>().ShopDotHighlightData.RemoveAll(d => d.EntityName == "BronzeTrophy");
        Service<ILevelXPService>().Level.Value = 2;
        Engine.Pause(true);
        Host.Closed(86400f);
        StartGame();
        Engine.Run(3f);

        Assert.NotNull(Host.Find("HUD/CompetitionResults/Window/Placements/Placement(Clone)#3/BronzeMedal"));
        Assert.Equal(1, Service<IMedalsService>().MedalsEarned[Medal.Bronze]);
    }

    [Fact]
    public void BeautyScoresTheRowsADroppedJewelCompletesAndEndsAfterItsDrags()
    {
        Play(100000);
        string name = Join().RegularCustomerName;
        var server = Service<Cloud.ICloudLoadSaveService>().GetRequest<GetCompetitionsRequest>();
        // Fetches the server's competitions and steps a frame so their data is available.
        server.Execute(5);
        Engine.Step(Host.Frame);
        GymEquipment yogaMat = Service<ISettingsService>().GetGymEquipment().Single(e => e.Name == "YogaMat");
        // Starts the beauty minigame directly on the server's yoga mat competition for the joined
        // regular.
        Service<IMinigamesService>().StartMinigame(name, new Competition { ID = server.Data.Single(c => c.GymEquipmentName == "YogaMat").ID, Equipment = yogaMat, RegularCustomerName = name });
        Host.Tap("HUD/DialogBox/Window/Close");
        Transform game = Host.Find("MinigameBeauty").transform, grid = game.Find("Grid");
        // Grid children are in x-major order at index x*5+y; for example, (2,3) is child 13.
        ReplaceableJewel At(int x, int y) => grid.GetChild(x * 5 + y).GetComponent<ReplaceableJewel>();
        // Fills the grid as a two-colour checkerboard, because (x+y)%2 alternates between
        // neighbours.
        for (int i = 0; i < 25; i++) At(i / 5, i % 5).SetColor((JewelColor)((i / 5 + i % 5) % 2), Color.white);
        // Sets Type3 at (0,0), (1,0) and (3,0), so a Type3 dropped at (2,0) completes four in a
        // row.
        foreach (int x in new[] { 0, 1, 3 }) At(x, 0).SetColor(JewelColor.Type3, Color.white);
        void Drop(int jewel, JewelColor color, int x, int y)
        {
            var draggable = game.Find("Jewel" + jewel).GetComponent<DraggableJewel>();
            draggable.JewelColor = color;
            Camera camera = game.GetComponentInChildren<Camera>();
            Host.Drag(camera.WorldToScreenPoint(draggable.transform.position), camera.WorldToScreenPoint(At(x, y).transform.position));
        }

        Drop(1, JewelColor.Type3, 2, 0); // completes a row of four
        Drop(2, JewelColor.Type1, 4, 4); // on its own colour: refused
        // The refused drop used no try; only the accepted drop is counted.
        Assert.Equal("2 TRIES LEFT", Text("MinigameBeauty/Tries"));
        Drop(2, JewelColor.Type1, 4, 3); // completes a column of three
        Drop(3, JewelColor.Type4, 0, 4);
        Engine.Run(6f);

        // The row of four and the column of three give 7 points.
        Assert.StartsWith(name + " scored 7 points", Text("HUD/DialogBox/Window/Content/MessageBox(Clone)/Description"));
    }
}

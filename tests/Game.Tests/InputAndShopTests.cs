/*
 * These tests drive touch input and the shop through the running game host. They feed in taps,
 * drags and simulated two-finger touches, step the engine frame by frame, then read back camera
 * state, service values and HUD text found by hierarchy path. Each test first calls Play, which
 * starts the game and clears the tutorial focus so that input reaches the world. ReachLevel raises
 * the player's level by earning coins, and MachineWithCoins places a machine holding coins. Shop
 * cards are looked up by their displayed name through CardOf, because the copies of the card
 * prefab are told apart only by "#2", "#3" suffixes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputAndShopTests : GameTest
{
    /// <summary>
    /// Card is the path of the first instantiated shop card. Each further copy adds "#n" to that
    /// path, which is the form CardOf builds.
    /// </summary>
    private const string Shop = "HUD/Shop/Window/", Card = Shop + "Items/Content/ShopItem(Clone)";
    /// <summary>
    /// The camera's parent is the holder that pans and turns, so the tests read position and yaw
    /// from it rather than from the camera.
    /// </summary>
    private static Transform Holder => Camera.main.transform.parent;
    private static Vector2 OnScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);
    /// <summary>
    /// Builds the root-to-leaf path the host resolves by recursing up the parents. For example, an
    /// object "Coins" under "Machine" under root "Gym" gives "Gym/Machine/Coins".
    /// </summary>
    private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    /// <summary>
    /// Returns null when nothing is at the path, so a test can check that a label has gone. An
    /// object found without a Text component would throw instead.
    /// </summary>
    private static string Text(string path) => Host.Find(path)?.GetComponent<Text>().text;
    private static long Coins => Service<ICoinsService>().Coins.Value;

    private static void Play()
    {
        StartGame();
        // Clears whatever the tutorial focused at start. While a focus is active, camera gestures
        // and taps on other objects are ignored, as the focus test shows.
        Service<Tutorial.IFocusService>().Unfocus();
    }

    private static void ReachLevel(int level)
    {
        // Earns 300 coins per round until the target level is reached, for at most 20 rounds. The
        // assert then fails the test if the cap ran out short of the level.
        for (int i = 0; i < 20 && Service<ILevelXPService>().Level.Value < level; i++) Service<ICoinsService>().Add(CoinsVerb.Earn, 300, true);
        Assert.Equal(level, Service<ILevelXPService>().Level.Value);
    }

    // The card showing the named item, or null.
    private static string CardOf(string name)
    {
        // Tries ShopItem(Clone), then #2, #3 and so on, stopping at the first index that finds
        // nothing. It returns the path of the card whose Content/Name text equals the name
        // exactly.
        for (int i = 1; Host.Find(Card + (i > 1 ? "#" + i : "")) != null; i++)
            if (Text(Card + (i > 1 ? "#" + i : "") + "/Content/Name") == name) return Card + (i > 1 ? "#" + i : "");
        return null;
    }

    // A machine placed in the gym that a customer has used: its coins wait to be collected.
    private static GymEquipmentView MachineWithCoins()
    {
        // Places the first equipment entry from settings at a fixed point inside the gym.
        var entity = Service<ISettingsService>().GetGymEquipment()[0];
        var machine = Service<IGymService>().CreateEntityInsideGymAt(entity, new Vector3(3f, 0f, -1f), Quaternion.identity).GetComponent<GymEquipmentView>();
        // One frame lets the placed view set itself up before its coin count is written.
        Engine.Step(Host.Frame);
        // Writes the pending coins directly; the tap tests expect exactly these 10 to be
        // collected.
        machine.CoinsToCollect.Value = 10;
        return machine;
    }

    // Two fingers on opposite sides of the screen's centre, turned by `turn` degrees while their distance goes from 2*r0 to 2*r1.
    private static void TwoFingers(float turn, float r0, float r1)
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        for (int i = 0; i <= 10; i++)
        {
            // Angle for step i in radians: turn*i/10 degrees. For example, turn 60 at i=5 gives 30
            // degrees.
            double a = turn * i / 10 * Math.PI / 180;
            // The offset length moves linearly from r0 to r1 over the ten steps. With r0=100 and
            // r1=250, step 5 gives 175, so the fingers are 350 px apart.
            Vector2 d = new Vector2((float)Math.Cos(a), (float)Math.Sin(a)) * (r0 + (r1 - r0) * i / 10);
            var phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
            // The two touches mirror each other through the centre. The second carries fingerId 1
            // so the two can be told apart, and only step 0 reports Began.
            Input.SetTouches(new Touch { position = centre + d, phase = phase }, new Touch { fingerId = 1, position = centre - d, phase = phase });
            Engine.Step(Host.Frame);
        }
        // Runs half a second of further frames before the caller reads the camera.
        Engine.Run(0.5f, Host.Frame);
    }

    [Fact]
    public void TapOnMachineCoinsCollectsThemBeforeSelectingTheMachine()
    {
        Play();
        var machine = MachineWithCoins();
        long coins = Coins;
        // Taps the coin object itself, a descendant of the machine. The checks then show that the
        // coins are paid and cleared while no selection is made.
        Host.Tap(Path(machine.CoinsCollectObject.transform));
        Assert.Equal(coins + 10, Coins);
        Assert.Equal(0, machine.CoinsToCollect.Value);
        Assert.Null(Service<EntitySelection.IEntitySelectionService>().SelectedEntityView);
    }

    [Fact]
    public void DragPansTheCameraUnderTheFingerWithinTheGymBounds()
    {
        Play();
        var plane = new Plane(Vector3.up, Vector3.zero);
        // Records the ground-plane point under the screen centre, treating the screen as 1280x720
        // as the later corner drag does.
        Vector3 grabbed = Camera.main.GetPointOnPlaneFromScreenPoint(plane, new Vector2(640f, 360f));

        Host.Execute("drag 640 360 440 300");
        // After the drag, the grabbed ground point must sit within one pixel of where the finger
        // stopped.
        Assert.InRange((OnScreen(grabbed) - new Vector2(440f, 300f)).magnitude, 0f, 1f);

        grabbed = Camera.main.GetPointOnPlaneFromScreenPoint(plane, Vector2.zero);
        // A full-diagonal drag pushes past the gym bounds. The holder must end at a position that
        // ClampWithinGymBounds leaves unchanged, and the grabbed point lands at least 100 px short
        // of the finger.
        Host.Drag(Vector2.zero, new Vector2(1280f, 720f));
        Assert.Equal(Camera.main.ClampWithinGymBounds(Holder.position), Holder.position);
        Assert.InRange((OnScreen(grabbed) - new Vector2(1280f, 720f)).magnitude, 100f, 3000f);
    }

    [Fact]
    public void PinchZoomsWithinLimitsAndRotatingSnapsToRightAngles()
    {
        Play();
        // Spreading the fingers from 200 to 500 px apart zooms in to the 4.5 limit. The child
        // camera's size must match.
        TwoFingers(0f, 100f, 250f);
        Assert.Equal(4.5f, Camera.main.orthographicSize, 2);
        Assert.Equal(4.5f, Camera.main.transform.GetChild(0).GetComponent<Camera>().orthographicSize, 2);
        // Pinching from 800 to 100 px apart zooms out to the 6 limit.
        TwoFingers(0f, 400f, 50f);
        Assert.Equal(6f, Camera.main.orthographicSize, 2);

        Wall[] walls = Engine.SceneRoots.First(r => r.name == "Walls").GetComponentsInChildren<Wall>();
        // Records pillar visibility before the turn so the test can show that rotating changes it.
        bool[] pillars = walls.Select(w => w.IsPillarVisible).ToArray();
        // A 60-degree twist ends with a yaw of exactly 90, a right angle.
        TwoFingers(60f, 200f, 200f);
        Assert.Equal(90f, Holder.eulerAngles.y, 1);
        // After the turn, a wall shows its pillar exactly when its forward vector faces the
        // camera, meaning a dot product below -0.1.
        Assert.All(walls, w => Assert.Equal(Vector3.Dot(w.ForwardVec, Camera.main.transform.forward) < -0.1f, w.IsPillarVisible));
        Assert.NotEqual(pillars, walls.Select(w => w.IsPillarVisible));
        // A 15-degree twist is too small to reach the next right angle, so the yaw stays at 90.
        TwoFingers(15f, 200f, 200f);
        Assert.Equal(90f, Holder.eulerAngles.y, 1);
    }

    [Fact]
    public void SelectingAnObjectMakesTheCameraFollowItAndTappingNothingClearsIt()
    {
        Play();
        Transform reception = Service<IGymService>().Reception.transform;
        Host.Tap(Path(reception));
        // Two seconds give the camera time to move onto the selected object.
        Engine.Run(2f, Host.Frame);

        // The selected view is the reception's parent, not the transform that was tapped.
        Assert.Equal(reception.parent.gameObject, Service<EntitySelection.IEntitySelectionService>().SelectedEntityView.gameObject);
        // The followed object ends at screen x = 387 scaled by UIPositioner.HeightFactor, within 2
        // px either way.
        Assert.InRange(OnScreen(reception.parent.position).x, 387f * UIPositioner.HeightFactor - 2f, 387f * UIPositioner.HeightFactor + 2f);

        // A zero-length drag on empty ground acts as a tap on nothing, which clears the selection.
        Host.Execute("drag 40 700 40 700");
        Vector3 stopped = Holder.position;
        Engine.Run(1f, Host.Frame);
        Assert.Null(Service<EntitySelection.IEntitySelectionService>().SelectedEntityView);
        // Once the selection is cleared, the holder stays still for the following second.
        Assert.Equal(stopped, Holder.position);
    }

    [Fact]
    public void WhileTheTutorialFocusesAnObjectOnlyItTakesTapsAndTheCameraStays()
    {
        Play();
        var machine = MachineWithCoins();
        Service<Tutorial.IFocusService>().FocusObject("coinscollect");
        Engine.Run(1f, Host.Frame);
        Vector3 at = Holder.position;

        // A drag, a twist and a tap on the reception are all sent while the focus is active. The
        // twist would otherwise zoom in to 4.5, so a size still at 6 shows it was ignored.
        Host.Execute("drag 640 360 440 300");
        TwoFingers(60f, 100f, 250f);
        Host.Tap(Path(Service<IGymService>().Reception.transform));
        Assert.Equal(at, Holder.position);
        Assert.Equal(6f, Camera.main.orthographicSize, 2);
        Assert.Null(Service<EntitySelection.IEntitySelectionService>().SelectedEntityView);

        // The focused coin object still accepts its tap.
        Host.Tap(Path(machine.CoinsCollectObject.transform));
        Assert.Equal(0, machine.CoinsToCollect.Value);
    }

    [Fact]
    public void ShopShowsSectionsWithPricesAndLevelLocksAndTheTutorialCanHoldIt()
    {
        Play();
        Host.Tap("HUD/ShopButton");
        // Each tab sets the title to its name in capitals and shows at least one card.
        foreach (string tab in new[] { "Furniture", "Decoration", "Manager", "Rooms", "Equipment" })
        {
            Host.Tap(Shop + "Tabs/" + tab);
            Assert.Equal(tab.ToUpper(), Text(Shop + "Title"));
            Assert.NotNull(Text(Card + "/Content/Name"));
        }
        var theme = Service<ISettingsService>().Load<ThemeSettings>();
        string yogaMat = CardOf("YogaMat");
        // At level 1 the yoga mat card carries this lock text and a disabled Buy button.
        Assert.Equal("Unlock at\nLevel 2", Text(yogaMat + "/Content/Lock/Text"));
        Assert.False(Host.Find(yogaMat + "/Content/Buy").GetComponent<Button>().interactable);
        // The treadmill price is drawn in NegativeColor before ReachLevel and in MainColor2 after
        // it. ReachLevel also adds coins.
        Assert.Equal(theme.NegativeColor, Host.Find(CardOf("Treadmill") + "/Content/Price").GetComponent<Text>().color);

        ReachLevel(2);
        // The open shop updates on level-up without being reopened: the lock disappears and Buy
        // becomes enabled.
        Assert.Null(Host.Find(yogaMat + "/Content/Lock"));
        Assert.True(Host.Find(yogaMat + "/Content/Buy").GetComponent<Button>().interactable);
        Assert.Equal(theme.MainColor2, Host.Find(CardOf("Treadmill") + "/Content/Price").GetComponent<Text>().color);

        // With BlockNonItemClicks set, the tab and close taps are ignored, so the title stays on
        // Equipment, the last tab chosen.
        Service<ShopWidget.IShopController>().BlockNonItemClicks = true;
        Host.Tap(Shop + "Tabs/Furniture");
        Host.Tap(Shop + "Close");
        Assert.Equal("EQUIPMENT", Text(Shop + "Title"));
    }

    [Fact]
    public void BuyingAnItemClosesTheShopAndOpensItsPlacer()
    {
        Play();
        ReachLevel(2);
        Host.Tap("HUD/ShopButton");
        Host.Tap(Shop + "Tabs/Rooms");
        // Buying a room closes the shop window entirely and opens the room placer.
        Host.Tap(CardOf("Gym Extension") + "/Content/Buy");
        Assert.True(Service<IRoomPlacerService>().IsOpened.Value);
        Assert.Null(Host.Find(Shop));

        Host.Tap("HUD/ShopButton");
        Host.Tap(Shop + "Tabs/Equipment");
        Host.Tap(CardOf("Treadmill") + "/Content/Buy");
        // Buying equipment opens the entity placer instead of the room placer.
        Assert.True(Service<IEntityPlacerService>().IsOpened.Value);
    }

    [Fact]
    public void ManagerUpgradeRaisesItsStageOnlyWhenPaid()
    {
        Play();
        ReachLevel(4);
        // Spends every coin, so the first buy attempt has nothing to pay with.
        Service<ICoinsService>().Spend((int)Coins);
        var upgrade = Service<IEvolvableTracker>().GetEvolvable<HeadhunterCostUpgrade>();
        Host.Tap("HUD/ShopButton");
        Host.Tap(Shop + "Tabs/Manager");
        Host.Tap(CardOf("Headhunter Discount I") + "/Content/Buy");
        // The unpaid tap leaves the divisor at 10. After a 500-coin reward, the buy raises it to
        // 15 and leaves 0 coins, so this stage cost exactly 500.
        Assert.Equal(10, upgrade.GetCostDivisor());

        Service<ICoinsService>().Add(CoinsVerb.Reward, 500, false);
        Host.Tap("HUD/ShopButton");
        // No tab tap is needed here: the reopened shop is already on the Manager tab.
        Host.Tap(CardOf("Headhunter Discount I") + "/Content/Buy");
        Assert.Equal(15, upgrade.GetCostDivisor());
        Assert.Equal(0, Coins);
        Host.Tap("HUD/ShopButton");
        Assert.Equal("Unlock at\nLevel 8", Text(CardOf("Headhunter Discount II") + "/Content/Lock/Text"));
    }

    [Fact]
    public void ConsumableRaisesMaxCustomersUntilItExpires()
    {
        Play();
        ReachLevel(3);
        var consumables = Service<IConsumableTracker>();
        int before = Service<IVisitDirectorService>().MaxCustomers.Value;
        Host.Tap("HUD/ShopButton");
        Host.Tap(Shop + "Tabs/Manager");
        Host.Tap(CardOf("Lower Prices I") + "/Content/Buy");
        Assert.Equal(ConsumableType.LowerPrices, consumables.ChosenConsumableType.Value);
        // The consumable raises the customer cap by 1.5 rounded to an integer. For example, 4
        // becomes 6.
        Assert.Equal(Mathf.RoundToInt(before * 1.5f), Service<IVisitDirectorService>().MaxCustomers.Value);

        Host.Tap("HUD/ShopButton");
        Assert.Equal("Currently Active", Text(CardOf("Lower Prices I") + "/Content/Lock/Text"));
        // While a consumable is active, the Drinks Discount card is not shown at all.
        Assert.Null(CardOf("Drinks Discount I"));

        // Moving the saved start time 73 hours back is enough for the consumable to expire on the
        // next frame and restore the cap.
        Service<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame.ConsumableTrackerState.ConsumableStartTime = DateTime.Now.AddHours(-73);
        Engine.Step(Host.Frame);
        Assert.Equal(ConsumableType.None, consumables.ChosenConsumableType.Value);
        Assert.Equal(before, Service<IVisitDirectorService>().MaxCustomers.Value);
    }

    [Fact]
    public void NewlyUnlockedItemShowsItsDotUntilItsSectionIsSeenOrItIsPlaced()
    {
        Play();
        ReachLevel(2);
        var theme = Service<ISettingsService>().Load<ThemeSettings>();
        Host.Tap("HUD/ShopButton");
        // A newly unlocked item's dot is drawn in NegativeColor, and the Furniture tab carries a
        // dot of its own.
        Assert.Equal(theme.NegativeColor, Host.Find(CardOf("YogaMat") + "/Content/Dot").GetComponent<Image>().color);
        Assert.NotNull(Host.Find(Shop + "Tabs/Furniture/Dot"));

        Host.Tap(Shop + "Tabs/Decoration");
        // Leaving the Equipment section marks its items seen. Its tab dot is gone, and the yoga
        // mat's dot turns InactiveColor.
        Assert.Null(Host.Find(Shop + "Tabs/Equipment/Dot"));
        Host.Tap(Shop + "Tabs/Equipment");
        Assert.Equal(theme.InactiveColor, Host.Find(CardOf("YogaMat") + "/Content/Dot").GetComponent<Image>().color);
        Host.Tap(Shop + "Close");
        // The HUD button keeps its dot after closing, even though Equipment was seen.
        Assert.NotNull(Host.Find("HUD/ShopButton/Dot"));

        var juiceBar = Service<ISettingsService>().GetFurniture().First(f => f.Name == "JuiceBar");
        // Placing a juice bar counts as seeing it, and this clears the HUD button's last dot.
        Service<IGymService>().CreateEntityInsideGymAt(juiceBar, new Vector3(3f, 0f, 1f), Quaternion.identity);
        Engine.Step(Host.Frame);
        Assert.Null(Host.Find("HUD/ShopButton/Dot"));
    }

    [Fact]
    public void TheLastItemShownInASectionIsSeenWhenTheSectionIsLeft()
    {
        Play();
        // Level 5 unlocks the rowing machine, which shows a new-item dot.
        ReachLevel(5);
        var theme = Service<ISettingsService>().Load<ThemeSettings>();
        Host.Tap("HUD/ShopButton");
        Assert.Equal(theme.NegativeColor, Host.Find(CardOf("RowingMachine") + "/Content/Dot").GetComponent<Image>().color);

        // Switching tabs away and back is enough for the card to be marked seen.
        Host.Tap(Shop + "Tabs/Decoration");
        Host.Tap(Shop + "Tabs/Equipment");
        Assert.Equal(theme.InactiveColor, Host.Find(CardOf("RowingMachine") + "/Content/Dot").GetComponent<Image>().color);
    }
}

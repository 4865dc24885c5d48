/*
 * Exercises the gym world through screen input: world cells are projected with the main camera,
 * then tapped, dragged or long-pressed through Host. At reads the entity on a cell from the
 * collision service, so asserts check the occupancy the game keeps, not only transforms. Play gets
 * past the tutorial and its welcome dialog. Restart clears the engine and services but not the
 * data folder, so the next StartGame loads what was saved. The room editor and the internal save
 * loader run as their own scenes opened with Open.
 */
using System;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;
using Xunit;

// The gym world (placing, moving, selling, rooms, walls, collecting), the room editor and the internal save loader.
public class GymWorldTests : GameTest
{
    private const string Bar = "EntityPlacer/ConfirmWidget(Clone)/";
    private const string Buy = "HUD/Shop/Window/Items/Content/ShopItem(Clone)/Content/Buy";

    /// <summary>
    /// The ground point at y = 0 is projected with the main camera as it is at call time, so screen
    /// positions follow the camera.
    /// </summary>
    private static Vector2 OnScreen(float x, float z) => Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));

    private static void Drag(float x1, float z1, float x2, float z2) => Host.Drag(OnScreen(x1, z1), OnScreen(x2, z2));

    /// <summary>
    /// At returns null on an empty cell; an object there that is not an EntityView makes the cast
    /// throw.
    /// </summary>
    private static EntityView At(float x, float z) => (EntityView)Service<CollisionService>().GetEntityAt(new Vector3(x, 0f, z));

    // A finger held still on the item until the pick-up gauge fills.
    private static void LongPress(Vector3 at)
    {
        Host.Finger(OnScreen(at.x, at.z), TouchPhase.Began);
        // Forty Moved events at the same point hold the finger still long enough to fill the
        // gauge; Ended and one frame step then finish the press.
        for (int i = 0; i < 40; i++) Host.Finger(OnScreen(at.x, at.z), TouchPhase.Moved);
        Host.Finger(OnScreen(at.x, at.z), TouchPhase.Ended);
        Engine.Step(Host.Frame);
    }

    // A new game past the welcome (the tutorial holds every other input until then).
    private static void Play()
    {
        StartGame();
        for (int i = 0; i < 300 && Host.Tap("HUD/Focus/Base/Next") != ""; i++) Engine.Step(Host.Frame);
        // After the Next taps, the test waits up to 300 frames for "WELCOME" to appear in the
        // scene text before closing that dialog.
        for (int i = 0; i < 300 && !Host.Show().Contains("WELCOME"); i++) Engine.Step(Host.Frame);
        Host.Tap("HUD/DialogBox/Window/Close");
    }

    private static void Restart()
    {
        Engine.Reset();
        Singleton<ServiceLocator>.Instance.DestroyServices();
    }

    [Fact]
    public void NewGameHasTheLevelLayoutAndASavedGameComesBackWithItsItemsAndPendingCoins()
    {
        StartGame();
        var gym = Service<IGymService>();
        Assert.Equal((7, 13), (gym.AllEntities.Count, gym.AllFloors.Count())); // StreamingAssets/Levels/Gym.room
        Service<ICoinsService>().Add(CoinsVerb.Earn, 60, true); // a game is kept from level 2
        At(1f, -1f).GetComponent<GymEquipmentView>().CoinsToCollect.Value = 30;
        At(5f, -3f).GetComponent<DecorationView>().CrownsToCollect.Value = 2;
        // Removing one of the 7 entities leaves the 6 counted after reloading. The pending coins
        // and crowns set above must come back too.
        gym.RemoveEntity(At(3f, 3f).gameObject);
        Engine.Pause(true);

        Restart();
        StartGame();
        Assert.Equal(6, Service<IGymService>().AllEntities.Count);
        Assert.Equal(30, At(1f, -1f).GetComponent<GymEquipmentView>().CoinsToCollect.Value);
        Assert.Equal(2, At(5f, -3f).GetComponent<DecorationView>().CrownsToCollect.Value);
    }

    [Fact]
    public void BuyAndPlaceAnItemAfterABlockedCellAndACancel()
    {
        Play();
        var coins = Service<ICoinsService>().Coins;
        coins.Value = 1000;
        // The first buy is cancelled and a second one is opened. The count stays at 7, so neither
        // a cancelled nor an unconfirmed item is added.
        foreach (string tap in new[] { "HUD/ShopButton", "HUD/Shop/Window/Tabs/Furniture", Buy, Bar + "Cancel", "HUD/ShopButton", Buy }) Host.Tap(tap);
        Assert.Equal(7, Service<IGymService>().AllEntities.Count);
        Assert.Contains(Bar + "Confirm [button, disabled]", Host.Show()); // the camera's centre is off the lounge floor
        Drag(0f, 0f, 1f, 3f);
        Host.Tap(Bar + "RotateRight");
        Host.Tap(Bar + "Confirm");
        // The sofa costs 80 coins; it is placed at the drag's end cell and turned 90 degrees by
        // one RotateRight.
        Assert.Equal(1000 - 80, coins.Value);
        Assert.Equal("Sofa", At(1f, 3f).Entity.Name);
        Assert.Equal(90f, At(1f, 3f).Rotation.eulerAngles.y, 1);
        Assert.False(Service<IEntityPlacerService>().IsOpened.Value);
    }

    // An object that carries a Draggable but whose drags no one follows still moves with the finger.
    [Fact]
    public void ADraggableNoOneListensToStillMovesItsObject()
    {
        Play();
        var crate = new GameObject("Crate");
        crate.transform.position = new Vector3(1f, 0f, 3f);
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Draggable>();
        Engine.Step(Host.Frame);
        Drag(1f, 3f, 3.5f, 3f);
        // The drop at x = 3.5 leaves the crate at x = 3.
        Assert.Equal(new Vector3(3f, 0f, 3f), crate.transform.position);
    }

    [Fact]
    public void MoveAnItemByLongPressThenSellItForARefund()
    {
        Play();
        var bench = At(3f, -1f);
        LongPress(bench.Position);
        Drag(3f, -1f, 3f, -3f);
        Host.Tap(Bar + "Confirm");
        Assert.Equal(new Vector3(3f, 0f, -3f), bench.Position);
        Assert.Same(bench, At(3f, -3f));
        // After the move the collision service finds the bench at the new cell and nothing at the
        // old one.
        Assert.Null(At(3f, -1f));

        LongPress(bench.Position);
        Host.Tap(Bar + "Delete");
        Assert.Contains("Delete BenchPress? You get 37 coins back.", Host.Show());
        Host.Tap("HUD/ConfirmationDialog/Window/Yes");
        Engine.Step(Host.Frame);
        // The sale starts from no coins, so the 37 refund is the whole balance afterwards.
        Assert.Equal(37, Service<ICoinsService>().Coins.Value);
        Assert.Null(At(3f, -3f));
        Assert.False(bench);
        Assert.False(Service<IEntityPlacerService>().IsOpened.Value);
    }

    [Fact]
    public void PausingTheAppWhileMovingPutsTheItemBackAndClosesThePlacer()
    {
        Play();
        var bench = At(3f, -1f);
        LongPress(bench.Position);
        Drag(3f, -1f, 3f, -3f);
        Engine.Pause(true);
        Engine.Step(Host.Frame);
        Assert.False(Service<IEntityPlacerService>().IsOpened.Value);
        Assert.Same(bench, At(3f, -1f));
        Assert.Null(At(3f, -3f));
        // Pausing mid-move puts the bench back on its cell, closes the placer and returns the
        // visual under the bench's own transform.
        Assert.Same(bench.transform, bench.VisualGameObject.transform.parent);
    }

    [Fact]
    public void BuyAndPlaceARoomThroughADoorWithWallsRebuiltAroundTheNewFloor()
    {
        Play();
        Service<ICoinsService>().Add(CoinsVerb.Earn, 600, true); // level 2 opens the rooms
        var collisions = Service<CollisionService>();
        Assert.NotNull(collisions.GetWallAt(new Vector3(1.25f, 0f, 4.25f)));
        Host.Tap("HUD/ShopButton");
        Host.Tap("HUD/Shop/Window/Tabs/Rooms");
        Host.Tap(Buy);
        Assert.Contains("RoomPlacer/ConfirmWidget(Clone)/Confirm [button, disabled]", Host.Show()); // out of the gym's bounds
        Drag(0.25f, 0.25f, 1.5f, 6f); // half a cell north of the lounge: only a door connector touches it
        Host.Tap("RoomPlacer/ConfirmWidget(Clone)/Confirm");
        Engine.Step(Host.Frame);
        // 600 coins minus the room leaves 100, so the corridor costs 500.
        Assert.Equal(100, Service<ICoinsService>().Coins.Value);
        // The 13 starting floors grow to 16 with the corridor.
        Assert.Equal(16, Service<IGymService>().AllFloors.Count());
        Assert.Equal("SmallCorridor", ((EntityView)collisions.GetFloorAt(new Vector3(1.25f, 0f, 4.25f))).Entity.Name);
        // The lounge wall where the door joins is gone, and a new wall stands at the corridor's
        // far side.
        Assert.Null(collisions.GetWallAt(new Vector3(1.25f, 0f, 4.25f)));
        Assert.NotNull(collisions.GetWallAt(new Vector3(1.25f, 0f, 6.75f)));
    }

    [Fact]
    public void TapTheCoinsOverAMachineAndTheCrownsOverADecoration()
    {
        Play();
        At(1f, -1f).GetComponent<GymEquipmentView>().CoinsToCollect.Value = 60; // as a customer's use leaves them
        At(5f, -3f).GetComponent<DecorationView>().CrownsToCollect.Value = 3;
        Engine.Run(1f);
        Host.Tap("Equipment/Floor1/GymEquipment(Clone)/CoinsCollect");
        Host.Tap("Decorations/Floor1/Fixture(Clone)/CrownsCollect");
        Assert.Equal(60, Service<ICoinsService>().Coins.Value);
        // 60 coins collected as earned lift the level to 2, past the 50 XP mark seen in
        // EconomyTests.
        Assert.Equal(2, Service<ILevelXPService>().Level.Value);
        Assert.Equal(3, Service<ICrownsService>().Crowns.Value);
        Assert.DoesNotContain("CoinsCollect", Host.Show());
    }

    [Fact]
    public void RoomEditorPlacesAndRemovesEntitiesThenSavesAndReopensTheRoom()
    {
        Open("RoomEditor");
        var room = GameObject.Find("RoomEditor/Room").transform;
        Host.Tap("UI/EntityPanel/Filters/Filter(Clone)#2"); // hide the machines
        Host.Type("UI/EntityPanel/Search", "mach");
        Assert.Matches("Entity\\(Clone\\)/DisplayNameText: SnackMachine\\n[^/]*/HidePanel", Host.Show()); // not RowingMachine
        Host.Type("UI/EntityPanel/Search", "gym");
        Host.Tap("UI/EntityPanel/Entities/Entity(Clone)");
        // Each zero-length drag acts as a click that places the selected floor at x = 1, 5 and 2.
        foreach (float x in new[] { 1f, 5f, 2f }) Drag(x, 1f, x, 1f);
        Assert.Equal(8, GameObject.Find("FloorHighlights").transform.childCount); // (2, 1) overlaps (1, 1) on 8 cells
        // Only two floors are placed; the one at x = 2 overlaps the first and only shows
        // highlights.
        Assert.Equal(2, room.childCount);
        for (int i = 0; i < 2; i++) // the first right click drops the selection
        {
            Vector2 at = OnScreen(5f, 1f);
            Host.Press("Mouse1", FormattableString.Invariant($"{at.x} {at.y}"));
            Engine.Run(0.1f);
        }
        // After the two right clicks, the floor at x = 5 is gone.
        Assert.Equal(1, room.childCount);

        for (int i = 0; i < 2; i++)
        {
            Host.Tap("UI/Menu/SaveAs");
            Host.Type("UI/FileDialog/FileName", "WorldTestRoom");
            Host.Tap("UI/FileDialog/OK");
        }
        // Saving the same name a second time asks to overwrite it.
        Assert.Contains("overwrite WorldTestRoom.room", Host.Show());
        Host.Tap("UI/FileDialog/ConfirmDialog/Yes");
        Host.Tap("UI/Menu/New");
        Assert.Equal(0, room.childCount);
        Host.Tap("UI/Menu/Open");
        // The file slot is picked by a number derived from the count of StreamingAssets entries at
        // this point, and the saved room is deleted right after it opens.
        Host.Tap("UI/FileDialog/Files/File(Clone)#" + (Directory.GetFileSystemEntries(Application.streamingAssetsPath).Length + 1));
        Host.Tap("UI/FileDialog/OK");
        File.Delete(Path.Combine(Application.streamingAssetsPath, "WorldTestRoom.room"));
        Assert.Contains("UI/Menu/RoomName: WorldTestRoom.room", Host.Show());
        // The reopened room holds the floor at (1, 0, 1), where the first click placed it.
        Assert.Equal(new Vector3(1f, 0f, 1f), room.Cast<Transform>().Single(t => t.name == "GymFloor").position);
    }

    [Fact]
    public void RoomEditorHighlightsBlockedCellsWithTilesLyingOnTheFloor()
    {
        Open("RoomEditor");
        Host.Type("UI/EntityPanel/Search", "gym");
        Host.Tap("UI/EntityPanel/Entities/Entity(Clone)");
        foreach (float x in new[] { 1f, 2f }) Drag(x, 1f, x, 1f);
        var tile = GameObject.Find("FloorHighlights").transform.GetChild(0);
        // The highlight tile is a Quad mesh.
        Assert.Equal("Quad", tile.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal(-1f, tile.forward.y, 3); // its face looks up
    }

    [Fact]
    public void InternalToolOpensTheGymWithAnUploadedSave()
    {
        StartGame();
        // 70 coins earned reach level 2; the same game must come back through the upload ID.
        Service<ICoinsService>().Add(CoinsVerb.Earn, 70, true); // a game is kept from level 2
        var cloud = Service<Cloud.ICloudLoadSaveService>();
        bool saved = false;
        cloud.PersistToServer().Subscribe(_ => saved = true);
        // The save is pushed to the server, and the test waits up to 300 frames for it to report
        // back.
        for (int i = 0; i < 300 && !saved; i++) Engine.Step(Host.Frame);
        // The HasSaveGameRequest is run to obtain the UploadID that the internal scene takes as
        // input.
        var last = cloud.GetRequest<HasSaveGameRequest>();
        last.Execute().Subscribe(_ => { });
        Engine.Run(0.5f);

        Restart();
        Open("Internal");
        Engine.Run(1f);
        Host.Type("Internal/UploadID", last.UploadID);
        Host.Tap("Internal/LoadSaveGame");
        // Loading by upload ID switches to the gym scene, which is awaited for at most 100 frames.
        for (int i = 0; i < 100 && Engine.ActiveScene != "_Gym"; i++) Engine.Step(Host.Frame);
        Engine.Run(1f);
        Assert.Equal(70, Service<ICoinsService>().Coins.Value);
        Assert.Equal(2, Service<ILevelXPService>().Level.Value);
    }
}

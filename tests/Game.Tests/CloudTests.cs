/*
 * Each test starts the game, plays it through Host taps, key presses and typing, and moves time on
 * with Engine.Run or Engine.Step. It then checks the outcome through services, HUD texts, the
 * local save file and the server's cloud uploads. Restart closes the game for some seconds of
 * server time and starts it again, so a test can compare what was saved with what is loaded next.
 * The level reached shows which save was loaded, and CloudSave's upload ID shows whether a new
 * cloud upload happened.
 */
using System.IO;
using System.Linq;
using Cloud;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Startup, saves, the account window and the gem shop through the server and store stand-ins.
public class CloudTests : GameTest
{
    /// <summary>
    /// Path prefix of the login panel; Account appends the field and button names to it.
    /// </summary>
    private const string Login = "HUD/AccountWindow/Base/LoginPanel/";
    private static string Text(string path) => Host.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// Tests use the level to tell saves apart: from a fresh game, earning 60 coins reaches level 2
    /// and 200 more reach level 3.
    /// </summary>
    private static int Level => Service<ICloudLoadSaveService>().GetPlayerData().SaveGame.Level.Value;
    /// <summary>
    /// Named after the current user ID, so the path changes once another account is logged in.
    /// </summary>
    private static string SaveFile => Path.Combine(Application.persistentDataPath, Service<ICloudLoadSaveService>().UserID + "_save.json");
    private static void Earn(long coins) => Service<ICoinsService>().Add(CoinsVerb.Earn, coins, true);

    // The game is closed for a while (the server's clock goes on), then started again.
    private static void Restart(float away = 0f)
    {
        Host.Closed(away);
        StartGame();
    }

    // Past the tutorial's first step, which holds the time (and with it the save's server time).
    private static void Play()
    {
        StartGame();
        Engine.Run(2f, Host.Frame);
        Host.Tap("HUD/Focus/Base/Next");
    }

    /// <summary>
    /// Asks the server whether a new cloud save exists and steps one frame for the reply. It gives
    /// the upload ID, or null, so comparing two results shows whether a new upload happened.
    /// </summary>
    private static string CloudSave()
    {
        var request = Service<ICloudLoadSaveService>().GetRequest<HasSaveGameRequest>();
        request.Execute();
        Engine.Step(Host.Frame);
        return request.HasNewSave ? request.UploadID : null;
    }

    /// <summary>
    /// Escape serves as the device back button in these tests.
    /// </summary>
    private static void Back() => Host.Press("Escape", null);

    /// <summary>
    /// Opens the settings, then the account window; with loginPanel it also switches from the info
    /// panel to the login options.
    /// </summary>
    private static void AccountWindow(bool loginPanel = true)
    {
        Host.Tap("HUD/SettingsButton");
        Host.Tap("HUD/Settings/Window/Account");
        if (loginPanel) Host.Tap("HUD/AccountWindow/Base/InfoPanel/LoginOptionsButton");
    }

    /// <summary>
    /// Fills the login or register fields for the chosen button, then taps that button. The display
    /// name field is shared by both buttons. Three seconds are then run so the server's reply
    /// arrives.
    /// </summary>
    private static void Account(string button, string user, string password, string displayName = "")
    {
        Host.Type(Login + (button == "Login" ? "UserNameLogin" : "UserNameRegister"), user);
        Host.Type(Login + (button == "Login" ? "PasswordLogin" : "PasswordRegister"), password);
        Host.Type(Login + "DisplayNameLogin", displayName);
        Host.Tap(Login + button + "Button");
        Engine.Run(3f, Host.Frame);
    }

    /// <summary>
    /// Waits half a second for the dialog, checks its title, then closes it before the test goes
    /// on.
    /// </summary>
    private static void Dialog(string title)
    {
        Engine.Run(0.5f, Host.Frame);
        Assert.Equal(title, Text("HUD/DialogBox/Window/Title"));
        Host.Tap("HUD/DialogBox/Window/Close");
    }

    [Fact]
    public void FirstStartMakesAGuestGameAndTheNextStartLoadsItWithOfflineCoins()
    {
        Play();
        string guest = Service<ICloudLoadSaveService>().UserID;
        AccountWindow(false);
        Assert.StartsWith("Guest", Text("HUD/AccountWindow/Base/InfoPanel/DisplayNameText"));
        Assert.Equal(1, Level);
        Earn(60);
        // Pausing writes the local save, as the autosave test shows, so the 60 coins survive the
        // restart.
        Engine.Pause(true);

        // A day away, 86400 s; the asserted range up to 86500 leaves room for the seconds the
        // restart itself runs.
        Restart(86400f);

        Assert.Equal(guest, Service<ICloudLoadSaveService>().UserID);
        Assert.Equal(2, Level);
        Assert.InRange(Service<ICloudLoadSaveService>().GetPlayerData().SecondsPassedSinceSave, 86400, 86500);
        // The time away must have filled the equipment with coins to collect.
        Assert.True(Service<IGymService>().AllEquipmentViews.Sum(e => e.CoinsToCollect.Value) > 0);
    }

    [Fact]
    public void NextStartTakesTheNewerOfTheLocalAndCloudSavesButNotATamperedFile()
    {
        Play();
        Earn(60);
        Back(); // level 2, locally and to the cloud
        Engine.Run(10f, 0.5f);
        Earn(200);
        Engine.Pause(true); // level 3, locally only
        // The local save, at level 3, is newer than the cloud's level 2, so it is the one loaded.
        Restart();
        Assert.Equal(3, Level);

        // One appended space makes the local file count as tampered, so the start loads the cloud
        // save at level 2 instead.
        File.AppendAllText(SaveFile, " ");
        Restart();
        Assert.Equal(2, Level);
    }

    // A save of version 1.0 in the cloud is upgraded at the next start and uploaded again as this version's.
    [Fact]
    public void AnUpgradedCloudSaveIsUploadedWithThisVersion()
    {
        Play();
        Earn(60);
        Back();
        Engine.Run(10f, 0.5f);
        // The uploaded save is found by its upload ID, and its version text is replaced with
        // 1.0.0.
        string version = AppVersionHelper.GetFullAppVersion(), upload = Path.Combine(Application.persistentDataPath, "gamesparks-uploads", CloudSave());
        File.WriteAllText(upload, File.ReadAllText(upload).Replace(version, "1.0.0"));
        Engine.Pause(true);
        // With the local file gone, only the cloud save is left to load at the restart.
        File.Delete(SaveFile);
        Restart();

        // The newest upload must carry this build's version, not the 1.0.0 written into it.
        Assert.Contains("\"ClientVersion\":\"" + version + "\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "gamesparks-uploads", CloudSave())));
    }

    [Fact]
    public void AnOutdatedVersionStopsAtStartup()
    {
        // Set below the 1.1.0 that the finally block restores, so later tests in the same process
        // see the usual version.
        Application.version = "1.0.9";
        try
        {
            Open(Scenes.First);
            Engine.Run(3f, Host.Frame);
            Assert.Equal("Startup", Engine.ActiveScene);
            Assert.StartsWith("A new version", Text("Startup/StatusText"));
        }
        finally { Application.version = "1.1.0"; }
    }

    [Fact]
    public void SavesByItselfOnPauseAndOnTheBackButtonLocallyAndToTheCloud()
    {
        Play();
        Back(); // at level 1 nothing is saved, and the autosave goes on
        Assert.NotNull(Host.Find("HUD/SavePrompt"));
        Earn(60);
        // 31 s of play bring a local autosave but no cloud upload yet; 90 s more bring the first
        // cloud upload.
        Engine.Run(31f, 0.5f);
        Assert.True(File.Exists(SaveFile));
        Assert.Null(CloudSave());
        Engine.Run(90f, 0.5f);
        string autosaved = CloudSave();
        Assert.NotNull(autosaved);

        // With the file deleted, its return shows that pausing alone writes the local save.
        File.Delete(SaveFile);
        Engine.Pause(true);
        Assert.True(File.Exists(SaveFile));
        Engine.Pause(false);

        // Back pauses the time while it saves; within half a second the game runs again and a
        // newer upload exists. A second Back closes the prompt and asks to quit.
        Back();
        Assert.True(Service<ITimeController>().IsPaused);
        Engine.Run(0.5f, Host.Frame);
        Assert.False(Service<ITimeController>().IsPaused);
        Assert.NotEqual(autosaved, CloudSave());
        Back();
        Engine.Run(1f, Host.Frame);
        Assert.Null(Host.Find("HUD/SavePrompt"));
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void AccountWindowRegistersLogsInToEachAccountsSaveAndRefusesWrongPasswordAndFacebook()
    {
        StartGame();
        Service<Tutorial.IFocusService>().Unfocus();
        Earn(60);
        AccountWindow();
        // Facebook login is expected to fail with an error dialog.
        Host.Tap(Login + "FacebookLoginButton");
        Dialog("ERROR LOGIN WITH FACEBOOK");
        // Registering from the guest game keeps its progress: anna's later login loads level 2
        // from the 60 coins earned above.
        Account("Register", "anna", "secret", "Anna");
        Dialog("REGISTRATION SUCCESS");

        // No longer a guest: registering makes a new account and logs in to it.
        AccountWindow();
        Account("Register", "bob", "pass", "Bob");
        // bob's new account loads in the gym and starts over at level 1.
        Assert.Equal("_Gym", Engine.ActiveScene);
        Assert.Equal(1, Level);

        Service<Tutorial.IFocusService>().Unfocus();
        AccountWindow();
        Account("Login", "anna", "wrong");
        Dialog("ERROR LOGIN");
        Account("Login", "anna", "secret");
        Assert.Equal(2, Level);
        Service<Tutorial.IFocusService>().Unfocus();
        AccountWindow(false);
        Assert.Equal("Anna", Text("HUD/AccountWindow/Base/InfoPanel/DisplayNameText"));
        // After logging in to a registered account, the info panel shows no warning.
        Assert.Null(Host.Find("HUD/AccountWindow/Base/InfoPanel/Warning"));
    }

    [Fact]
    public void GemShopListsTheChestsAndOnlyAPaidPurchaseGrantsGems()
    {
        StartGame();
        Service<Tutorial.IFocusService>().Unfocus();
        // One cloned chest card, picked out by Host.Find through the #2 suffix.
        const string card = "HUD/GemShop/Base/Items/GemChestCard(Clone)#2/";
        Host.Tap("HUD/Gems/GemShopButton");
        Assert.Equal(5, Host.Find("HUD/GemShop/Base/Items").transform.childCount);
        Assert.Equal("Pile of Gems", Text(card + "ItemDisplayName"));
        Assert.Equal("$4.99", Text(card + "ItemPurchaseButton/ItemPriceText"));
        Assert.Equal("50 ", Text(card + "BonusCurrencyContainer/BonusCurrencyText"));

        // Without PayNextPurchase the store does not pay, so the purchase fails and no gems are
        // added.
        Host.Tap(card + "ItemPurchaseButton");
        Dialog("PURCHASE FAILED");
        Assert.Equal(0, Service<IGemsService>().Gems.Value);

        // Only the next purchase is paid; after it, the gems text reads 600.
        StoreStandIn.PayNextPurchase();
        Host.Tap("HUD/Gems/GemShopButton");
        Host.Tap(card + "ItemPurchaseButton");
        Engine.Run(0.5f, Host.Frame);
        Assert.Equal("600 ", Text("HUD/Gems/CurrencyText"));
    }
}

/*
 * Checks currencies, XP and levels, payments and their gem offers, dialogs, sound settings,
 * ascension, the time controller and a few effects. It calls the services directly and reads HUD
 * labels. Text and Tap add "HUD/" in front of every path, so paths below are relative to the HUD.
 * Tests that tap HUD buttons first call PastWelcome. Earn adds coins as earned, which also adds
 * XP: Earn(30) shows 30 as both coins and XP.
 */
using System.Linq;
using DialogBox;
using Quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Coins, gems, crowns, XP, paying, dialogs; settings, ascension, time controller, effects.
public class EconomyTests : GameTest
{
    private static string Text(string path) => Host.Find("HUD/" + path).GetComponent<Text>().text;
    private static void Tap(string path) => Host.Tap("HUD/" + path);
    private static Slider Volume(string name) => Host.Find("HUD/Settings/Window/" + name).GetComponent<Slider>();
    private static int Level => Service<ILevelXPService>().Level.Value;

    // The tutorial's welcome holds the game still until its Next is tapped.
    private static void PastWelcome()
    {
        // The Next tap is tried again after each frame step, for at most 300 frames, until
        // Host.Tap reports nothing left to tap.
        for (int i = 0; i < 300 && Host.Tap("HUD/Focus/Base/Next") != ""; i++) Engine.Step(Host.Frame);
    }

    private static void Earn(params int[] coins)
    {
        foreach (int c in coins) Service<ICoinsService>().Add(CoinsVerb.Earn, c, true);
    }

    [Fact]
    public void HudFollowsCoinsCrownsAndXP()
    {
        StartGame();
        // The coins label carries a trailing space, and the level label shows the level over the
        // current tier's cap.
        Assert.Equal(new[] { "0 ", "1/5" }, new[] { Text("Coins/Amount"), Text("Level/Level") });
        Earn(30);
        Service<ICrownsService>().Crowns.Value = 12500;
        // 12500 crowns are shortened to "12.5K".
        Assert.Equal(new[] { "30 ", "30", "12.5K" }, new[] { Text("Coins/Amount"), Text("Level/XP"), Text("Crowns/Amount") });
    }

    [Fact]
    public void CollectedCoinsRaiseTheLevelAtTheXPThresholdsUntilAscension()
    {
        StartGame();
        Earn(49);
        // Spending does not take XP back. At 49 XP the level stays 1, and 3 more coins give 52 XP.
        // The next assert shows this is level 2 with 2 XP left over, so level 2 begins at 50 XP.
        Service<ICoinsService>().Spend(40);
        Assert.Equal(1, Level);
        Earn(3);
        Assert.Equal(new[] { "2/5", "2" }, new[] { Text("Level/Level"), Text("Level/XP") });
        Earn(120, 250, 450, 700); // level 5 is the first tier's cap: XP stops there, full
        Assert.Equal(new[] { 5, 700 }, new[] { Level, Service<ILevelXPService>().Experience.Value });
    }

    [Fact]
    public void PayingSpendsCoinsOrOffersGemsForTheShortfall()
    {
        StartGame();
        var coins = Service<ICoinsService>().Coins;
        var gems = Service<IGemsService>();
        var purchase = Service<IPurchaseService>();
        var gemShop = Service<IWindowService>().GetWindowStatus(WindowType.GemShop);
        coins.Value = 1400;
        gems.Add(3);
        int bought = 0;

        purchase.Purchase(400, 0, () => bought++, "machine", "Bench");
        purchase.Purchase(5000, 0, () => bought++, "machine", "Bench"); // short, with no offer made: nothing happens
        // 1400 minus 400 leaves 1000 coins and one purchase; the 5000 purchase changes neither.
        Assert.Equal(new[] { 1000L, 1L }, new[] { coins.Value, bought });

        purchase.Purchase(2500, 0, () => bought++, "headHunterUse", "other", "headhunterDialog");
        // 2500 against 1000 coins is 1500 short. Accepting spends all the coins and 2 of the 3
        // gems, and completes the purchase.
        Assert.Equal("Buy the missing 1500 coins for 2 gems?", Text("ConfirmationDialog/Window/Content"));
        Tap("ConfirmationDialog/Window/Yes");
        Assert.Equal(new[] { 0L, 1L, 2L }, new[] { coins.Value, gems.Gems.Value, bought });

        purchase.Purchase(3000, 0, () => bought++, "headHunterUse", "other", "headhunterDialog");
        // With no coins left, 3000 needs 3 gems while only 1 is held, so the dialog offers the gem
        // shop instead.
        Assert.Equal("You need 3 gems. Visit the gem shop?", Text("ConfirmationDialog/Window/Content"));
        Tap("ConfirmationDialog/Window/Yes");
        Assert.True(gemShop.Value);
        gemShop.Value = false;

        // A gem price short of gems opens the gem shop; the item is bought once the gems are there.
        purchase.Purchase(0, 5, () => bought++, "regular", "Vip");
        Assert.True(gemShop.Value);
        gems.Add(10);
        // After 10 more gems, 11 are held. The pending purchase then takes its 5 gems, leaving 6,
        // and its callback makes the third purchase.
        purchase.ActionUponPurchase();
        Assert.Equal(new[] { 6, 3 }, new[] { gems.Gems.Value, bought });
    }

    [Fact]
    public void MessageRewardAndConfirmationDialogsShowAndClose()
    {
        StartGame();
        var dialog = Service<IDialogBoxController>();
        dialog.ShowMessageBox("HELLO", "Welcome");
        dialog.ShowRewardDialogBox("Well done", new RewardInfo { RewardAmount = "5" });
        Assert.Equal(new[] { "HELLO", "Welcome" }, new[] { Text("DialogBox/Window/Title"), Text("DialogBox/Window/Content/MessageBox(Clone)/Description") });
        Tap("DialogBox/Window/Close");
        // The half second lets the first dialog finish closing before the queued reward dialog is
        // read.
        Engine.Run(0.5f);
        Assert.Equal(new[] { "REWARDS", "+5" }, new[] { Text("DialogBox/Window/Title"), Text("DialogBox/Window/Content/Rewards(Clone)/List/Reward(Clone)/Amount") });
        // Tapping the background also closes the reward dialog, and afterwards IsMessageShown is
        // false.
        Tap("DialogBox/Window/Background");
        Engine.Run(0.5f);
        Assert.Null(Host.Find("HUD/DialogBox/Window"));
        Assert.False(dialog.IsMessageShown.Value);

        int accepted = 0;
        var confirm = Service<IConfirmationDialogBoxController>();
        confirm.ShowPopup("SURE?", "Delete it", () => accepted++);
        Assert.Equal("Delete it", Text("ConfirmationDialog/Window/Content"));
        // No closes the popup without calling its action, so only the Yes after the second popup
        // counts.
        Tap("ConfirmationDialog/Window/No");
        confirm.ShowPopup("SURE?", "Delete it", () => accepted++);
        Tap("ConfirmationDialog/Window/Yes");
        Assert.Equal(1, accepted);
        Assert.Null(Host.Find("HUD/ConfirmationDialog/Window"));
    }

    [Fact]
    public void SettingsVolumesHoldAfterARestart()
    {
        StartGame();
        PastWelcome();
        Tap("SettingsButton");
        Volume("Music").value = 0.25f;
        Volume("Sound").value = 0.5f;
        // Moving the slider sets the sound service's volume at once, without closing the window.
        Assert.Equal(0.25f, Service<ISoundService>().BgmVolume.Value);
        Tap("Settings/Window/Close");
        Assert.Null(Host.Find("HUD/Settings/Window"));

        // Quit, Reset and PlayerPrefs.Reload start the game again from the stored prefs, so the
        // volumes read after it come from storage.
        Engine.Quit();
        Engine.Reset();
        PlayerPrefs.Reload();
        StartGame();
        PastWelcome();
        Assert.Equal(0.5f, Service<ISoundService>().SfxVolume.Value);
        Tap("SettingsButton");
        Assert.Equal(0.25f, Volume("Music").value);
    }

    // Music asked for while a crossfade still runs fades in after it and keeps playing.
    [Fact]
    public void MusicAskedForDuringACrossfadeKeepsPlaying()
    {
        StartGame();
        var sound = Service<ISoundService>();
        sound.PlayBgm("Gym");
        sound.PlayBgm("Gym");
        Engine.Run(1f);
        sound.PlayBgm("Gym");
        Engine.Run(5f);

        var playing = new[] { "BgmPlayer(Clone)", "BgmPlayer(Clone)#2" }.Select(p => Host.Find(p).GetComponent<AudioSource>()).Where(p => p.isPlaying);
        // Of the two music players, exactly one must still play after the three requests, and at
        // volume 0.5.
        Assert.Equal(0.5f, Assert.Single(playing).volume);
    }

    [Fact]
    public void AscendingSpendsCrownsAndRaisesTheCustomerTierOnlyWhenTheySuffice()
    {
        StartGame();
        PastWelcome();
        var crowns = Service<ICrownsService>().Crowns;
        var tier = Service<IAscensionService>().CustomerTier;
        crowns.Value = 9;
        Tap("AscensionButton");
        Assert.Equal("10 ", Text("Ascension/Window/Ascend/Cost"));
        Tap("Ascension/Window/Ascend");
        // 9 crowns are below the shown cost of 10, so the tier stays 0.
        Assert.Equal(0, tier.Value);

        Earn(50, 120, 250, 450, 700); // at the tier's cap with full XP, ascending also gives the next level
        crowns.Value = 15;
        Tap("Ascension/Window/Ascend");
        // 15 crowns minus the 10 cost leaves 5. The tier goes from 0 to 1, and the full XP at the
        // level 5 cap moves the level to 6.
        Assert.Equal(new[] { 5, 1, 6 }, new[] { crowns.Value, tier.Value, Level });
        Assert.Equal(StaminaType.Type1, Service<IAscensionService>().GetCustomerStamina().Type);
        Assert.True(Host.Find("VFX/AscensionConfetti").GetComponent<ParticleSystem>().isPlaying);
        // The next ascension costs 30, and the new tier's level cap is 8.
        Assert.Equal(new[] { "30 ", "6/8" }, new[] { Text("Ascension/Window/Ascend/Cost"), Text("Level/Level") });

        tier.Value = 5; // past the last ascension level nothing is left to buy
        crowns.Value = 1000;
        Tap("Ascension/Window/Ascend");
        Assert.Equal(new[] { 1000, 5 }, new[] { crowns.Value, tier.Value });
        Assert.Equal(new[] { "TBA", "MAX LEVEL", "6/MAX" }, new[] { Text("Ascension/Window/Ascend/Cost"), Text("Ascension/Window/LevelNow"), Text("Level/Level") });
    }

    [Fact]
    public void TimeControllerPausesResumesAndChangesSpeed()
    {
        StartGame();
        PastWelcome();
        var time = Service<ITimeController>();
        Assert.False(time.IsPaused);
        Tap("TimeController/Panel/Faster");
        float before = time.TimeSinceGameStart.Value;
        Engine.Run(1f);
        // Faster doubles the time scale, so one engine second adds about two seconds of game time.
        Assert.InRange(time.TimeSinceGameStart.Value - before, 1.95f, 2.05f);

        Tap("TimeController/Panel/Pause");
        before = time.TimeSinceGameStart.Value;
        Engine.Run(1f);
        Assert.Equal(before, time.TimeSinceGameStart.Value);

        time.Pause(true); // a placer's pause still holds the game after the player resumes
        Tap("TimeController/Panel/Play");
        Assert.True(time.IsPaused);
        time.Pause(false);
        // The time scale is lowered nine times and raised once; it ends at 0.25, and the game is
        // no longer paused.
        foreach (int i in Enumerable.Range(0, 9)) Tap("TimeController/Panel/Slower");
        Tap("TimeController/Panel/Faster");
        Assert.False(time.IsPaused);
        Assert.Equal("0.25", Text("TimeController/Panel/TimeScale"));
    }

    [Fact]
    public void CollectingCoinsShowsAFlyingTextAndTheDoorOpensForPassers()
    {
        StartGame();
        var machine = Object.FindObjectOfType<GymEquipmentView>();
        machine.CoinsToCollect.Value = 40;
        machine.Collect();
        Assert.Equal(40, Service<ICoinsService>().Coins.Value);
        // Collecting 40 coins puts 40 in the balance and creates two flying texts, each reading
        // "+40".
        Assert.Equal(new[] { "+40", "+40" }, Engine.SceneRoots.Where(r => r.name == "FlyingText(Clone)").Select(r => r.GetComponentInChildren<Text>().text));

        var door = Object.FindObjectOfType<DoorOpening>();
        var open = door.GetComponent<Animator>();
        // The door stays closed before the welcome; afterwards it opens within 600 frames, with a
        // customer within 2 units of it.
        Assert.False(open.GetBool("Open"));
        PastWelcome();
        for (int i = 0; i < 600 && !open.GetBool("Open"); i++) Engine.Step(Host.Frame);
        Assert.True(open.GetBool("Open"));
        Assert.InRange(Object.FindObjectsOfType<Customer>().Min(c => (c.transform.position - door.transform.position).magnitude), 0f, 2f);
    }

    [Fact]
    public void EveryPaymentIsReportedAsASinkOfWhatWasSpent()
    {
        StartGame();
        Service<ICoinsService>().Coins.Value = 30;
        Service<IGemsService>().Gems.Value = 5;
        var purchases = Service<IPurchaseService>();

        purchases.Purchase(20, 0, () => { }, "equipment", "Treadmill");
        purchases.Purchase(0, 3, () => { }, "regular", "Vip");

        // Each purchase logs a resource sink line: SC for a coin price and HC for a gem price,
        // followed by the amount and the two labels passed to Purchase.
        Assert.Contains(Debug.Lines, l => l.Contains("resource Sink SC 20 equipment Treadmill"));
        Assert.Contains(Debug.Lines, l => l.Contains("resource Sink HC 3 regular Vip"));
    }
}

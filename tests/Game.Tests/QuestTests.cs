/*
 * These tests cover the tutorial focus, quests and their rewards, and daily tasks. Coin earnings
 * drive the player's XP and level, and results are read from services and from HUD text found by
 * path. StartAndPassWelcome starts a game, waits for the welcome focus and taps Next, expecting
 * Host.Tap to return an empty string. Card reads one text part of the n-th row in the task list.
 * The restart test resets the engine and destroys the services before starting again, so only
 * saved state carries over.
 */
using System;
using Cloud;
using Quests;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial and its focus, quests and their rewards, daily tasks.
public class QuestTests : GameTest
{
    private const string Next = "HUD/Focus/Base/Next", Tasks = "HUD/Tasks/Base/List";

    /// <summary>
    /// Tutorial progress step: 1 after the welcome, 2 after the level3 quest.
    /// </summary>
    private static int Progress => Service<ITutorialProgressService>().Progress.Value;

    /// <summary>
    /// Unlike the Text helpers in the other test classes, this one throws when the path is missing.
    /// </summary>
    private static string Text(string path) => Host.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// index is the row's child position in the list; for example, 2 is the third row.
    /// </summary>
    private static Text Card(int index, string part) => Host.Find(Tasks).transform.GetChild(index).Find(part).GetComponent<Text>();

    private static void Earn(params int[] amounts)
    {
        // Each amount is a separate earn call, so level thresholds are crossed one payment at a
        // time.
        foreach (int coins in amounts) Service<ICoinsService>().Add(CoinsVerb.Earn, coins, true);
    }

    private static void StartAndPassWelcome()
    {
        StartGame();
        // 1.5 seconds let the welcome focus appear before Next is tapped.
        Engine.Run(1.5f, Host.Frame);
        Assert.Equal("", Host.Tap(Next));
    }

    [Fact]
    public void NewGameFocusesTheWelcomeAndNextContinuesTheTutorial()
    {
        StartGame();
        Engine.Run(1.5f, Host.Frame);
        var greyOut = UnityEngine.Object.FindObjectOfType<FocusService>().GetComponent<Camera>();
        var quad = Host.Find("FocusService/Quad").GetComponent<Renderer>().material;
        Assert.True(greyOut.enabled);
        // The shader's focus rectangle must contain the screen centre at 640,360.
        Assert.InRange(640f, quad.GetFloat("_PosXmin"), quad.GetFloat("_PosXmax"));
        Assert.InRange(360f, quad.GetFloat("_PosYmin"), quad.GetFloat("_PosYmax"));
        Assert.StartsWith("Welcome to your new gym!", Text("HUD/Focus/Base/TextBox/Text"));
        // Scaled time is stopped while the welcome focus is shown.
        Assert.Equal(0f, Service<ITimeService>().GetTimeProvider(TimeGroup.Scaled).timeScale);
        Assert.Null(Host.Find("HUD/TasksButton"));

        Assert.Equal("", Host.Tap(Next));
        Engine.Run(0.5f, Host.Frame);

        Assert.False(greyOut.enabled);
        Assert.Null(Host.Find("HUD/Focus/Base"));
        Assert.Equal(1, Progress);
        Assert.NotNull(Host.Find("HUD/TasksButton"));
        Assert.Contains("Buy a third machine", Host.Show());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void QuestCompletesWhenItsCheckHoldsAndGivesItsReward()
    {
        StartAndPassWelcome();
        // 50 coins is not enough for the level3 quest; the further 120 brings the total to 170,
        // which completes it.
        Earn(50);
        Assert.False(Service<QuestService>().IsQuestCompleted("level3"));

        Earn(120);

        Assert.True(Service<QuestService>().IsQuestCompleted("level3"));
        // The 170 earned plus the quest's 300-coin reward.
        Assert.Equal(170 + 300, Service<ICoinsService>().Coins.Value);
        Assert.Equal(2, Progress);
        // Closing the reward dialog lets the next quest text appear.
        Host.Tap("HUD/DialogBox/Window/Close");
        Engine.Run(1f, Host.Frame);
        Assert.Contains("Level 3 reached!", Host.Show());
    }

    [Fact]
    public void DailyRewardsFollowTheLevelRowAndPayGemsWhenTheyHaveAny()
    {
        StartGame();
        var overall = Resources.Load<Reward>("Quests/Rewards/DailyQOverall");
        overall.Award("test");
        Resources.Load<Reward>("Quests/Rewards/DailyQ1").Award("test");
        // The overall and DailyQ1 rewards together pay 2 gems at the starting level.
        Assert.Equal(2, Service<IGemsService>().Gems.Value);
        Earn(50, 120, 250, 450);
        overall.Award("test");
        Assert.Equal(5, Service<IGemsService>().Gems.Value);
        // Awarding overall again after earning 870 brings gems to 5, and coins show 50 more than
        // the 870 earned.
        Assert.Equal(50 + 870, Service<ICoinsService>().Coins.Value);
    }

    [Fact]
    public void TutorialProgressQuestsAndDailyClaimsOutliveARestart()
    {
        StartAndPassWelcome();
        // 870 coins unlock the four daily tasks, and the level bump completes the first one so it
        // can be claimed.
        Earn(50, 120, 250, 450);
        Service<ILevelXPService>().Level.Value++;
        Host.Tap("HUD/TasksButton");
        Host.Tap(Tasks + "/Task(Clone)/Claim");
        // Records the third task's description, whose equipment name varies, to check that it
        // survives the restart.
        string equipmentTask = Card(2, "Description").text;
        Engine.Pause(true);

        // Resetting the engine and destroying the services leaves only saved data for the new
        // StartGame.
        Engine.Reset();
        Singleton<ServiceLocator>.Instance.DestroyServices();
        StartGame();
        Engine.Run(1.5f, Host.Frame);

        // Progress stays at 2 and the welcome focus does not return after the restart.
        Assert.Equal(2, Progress);
        Assert.True(Service<QuestService>().IsQuestCompleted("welcome"));
        Assert.Null(Host.Find("HUD/Focus/Base"));
        Host.Tap("HUD/TasksButton");
        Assert.Equal("Done", Text(Tasks + "/Task(Clone)/Claimed"));
        Assert.Equal(equipmentTask, Card(2, "Description").text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DailyTasksUnlockAtTheirLevelProgressPayOnceAndResetDaily()
    {
        StartAndPassWelcome();
        Host.Tap("HUD/TasksButton");
        // No daily tasks are listed before their unlock level.
        Assert.Equal(0, Host.Find(Tasks).transform.childCount);

        Earn(50, 120, 250, 450);
        Engine.Run(1.5f, Host.Frame);
        // After earning 870 coins and waiting 1.5 seconds, the list holds four tasks.
        Assert.Equal(4, Host.Find(Tasks).transform.childCount);
        Assert.Equal("Reach the next level", Text(Tasks + "/Task(Clone)/Description"));
        Assert.Equal("0/1", Text(Tasks + "/Task(Clone)/ProgressText"));
        Assert.StartsWith("Refresh in ", Text("HUD/Tasks/Base/Refresh"));
        // The equipment name in the third task varies, so only its pattern and count are checked.
        Assert.Matches("^Customers use the [A-Za-z ]+ 15 times$", Card(2, "Description").text);
        Assert.Equal("0/15", Card(2, "ProgressText").text);
        var claim = Host.Find(Tasks + "/Task(Clone)/Claim").GetComponent<Button>();
        Assert.False(claim.interactable);

        Service<ILevelXPService>().Level.Value++;
        // The claim button becomes interactable as soon as the level rises.
        Assert.True(claim.interactable);
        long coins = Service<ICoinsService>().Coins.Value;
        Host.Tap(Tasks + "/Task(Clone)/Claim");
        Assert.Equal(coins + 100, Service<ICoinsService>().Coins.Value);
        Assert.Equal("Done", Text(Tasks + "/Task(Clone)/Claimed"));
        // The claim itself advances the fourth task to 1/3.
        Assert.Equal("1/3", Card(3, "ProgressText").text);
        // A second claim pays nothing.
        Host.Tap(Tasks + "/Task(Clone)/Claim");
        Assert.Equal(coins + 100, Service<ICoinsService>().Coins.Value);

        // A LastReset one day back makes the tasks reset within the next 1.5 seconds, which clears
        // the claim and the progress.
        Service<ICloudLoadSaveService>().GetPlayerData().SaveGame.TasksState.LastReset = DateTime.Now.AddDays(-1);
        Engine.Run(1.5f, Host.Frame);
        Assert.False(Service<IPlayerTasksService>().IsRewardClaimedFor("DailyLevelUp"));
        Assert.Equal("0/1", Text(Tasks + "/Task(Clone)/ProgressText"));
        Assert.Null(Host.Find(Tasks + "/Task(Clone)/Claimed"));
    }
}

using System;
using GameAnalyticsSDK;
using UniRx;

public class AnalyticsService : IAnalyticsService
{
    private readonly CompositeDisposable _disposables;

    public AnalyticsService()
    {
        _disposables = new CompositeDisposable();
    }

    public void InitGameAnalytics()
    {
        GameAnalytics.Initialize();
    }

    public void LateInit()
    {
        InitGameAnalytics();
        var levelXpService = ServiceLocator.Instance.GetService<ILevelXPService>();
        var levelUpTracker = new LevelUpTracker { prevLevel = levelXpService.Level.Value, service = this };
        GameAnalytics.SetCustomDimension01(GetDimensionOnLevel(levelUpTracker.prevLevel));
        levelXpService.Level.Subscribe(levelUpTracker.OnLevelChanged).AddTo(_disposables);
        ServiceLocator.Instance.GetService<IWindowService>().OnWindowOpened().Subscribe(OnWindowOpened).AddTo(_disposables);
        ServiceLocator.Instance.GetService<Tutorial.ITutorialProgressService>().Progress.Subscribe(OnTutorialProgress).AddTo(_disposables);
    }

    public void Destroy()
    {
        _disposables.Dispose();
    }

    public void TrackCoinsSink(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
        {
            #if UNITY_EDITOR
            UnityEngine.Debug.Log("<color=red>Skip coin destroy track as source amount is 0</color>");
            #endif

            return;
        }

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "SC", amount, itemType, itemGUID);
    }

    public void TrackCoinsSource(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
        {
            #if UNITY_EDITOR
            UnityEngine.Debug.Log("<color=red>Skip coin create track as source amount is 0</color>");
            #endif

            return;
        }

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "SC", amount, itemType,
            itemGUID);
    }

    public void TrackGemsSink(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
        {
            #if UNITY_EDITOR
            UnityEngine.Debug.Log("<color=red>Skip gem destroy track as source amount is 0</color>");
            #endif

            return;
        }

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "HC", amount, itemType, itemGUID);
    }

    public void TrackGemsSource(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
        {
            #if UNITY_EDITOR
            UnityEngine.Debug.Log("<color=red>Skip gem create track as source amount is 0</color>");
            #endif
            return;
        }

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "HC", amount, itemType, itemGUID);
    }

    public void TrackXpSource(string itemType, string itemGUID, float amount)
    {
        if (amount <= 0)
        {
            #if UNITY_EDITOR
            UnityEngine.Debug.Log("<color=red>Skip xp create track as source amount is 0</color>");
            #endif

            return;
        }

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "xp", amount, itemType, "other");
    }
    public void TrackCrownsSource(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
        {
            #if UNITY_EDITOR
            UnityEngine.Debug.Log("<color=red>Skip crowns create track as source amount is 0</color>");
            #endif
            return;
        }

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "crowns", amount, itemType, itemGUID);
    }

    public void TrackCrownsSink(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
        {
            #if UNITY_EDITOR
            UnityEngine.Debug.Log("<color=red>Skip crowns create track as source amount is 0</color>");
            #endif

            return;
        }

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "crowns", amount, itemType, itemGUID);
    }

    public void TrackVirtualGoodsPurchase(string currencyCode, decimal amount, string itemId)
    {
        int cent = (int) (amount * 100);

        GameAnalytics.NewBusinessEvent(currencyCode, cent, "IAP", itemId, "iap");
    }

    public void TrackCompetitionPlayBegin(StatName stat)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "tourneyGame", stat.ToString());
        GameAnalytics.NewDesignEvent("featureUsed:tourney:playGame");
    }

    public void TrackCompetitionPlayEnd(StatName stat, int score)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "tourneyGame", stat.ToString(), score);
    }

    private string GetDimensionOnLevel(int level)
    {
        string levelDimension = "level";
        if (level == 1)
        {
            levelDimension += "1";
        }
        else if (level == 2)
        {
            levelDimension += "2";
        }
        else if (level == 3)
        {
            levelDimension += "3";
        }
        else if (level == 4)
        {
            levelDimension += "4";
        }
        else if (level == 5)
        {
            levelDimension += "5";
        }
        else if (level >= 6 && level <= 8)
        {
            levelDimension += "6_8";
        }
        else if (level >= 9 && level <= 11)
        {
            levelDimension += "9_11";
        }
        else if (level >= 12 && level <= 15)
        {
            levelDimension += "12_15";
        }
        else if (level >= 16 && level <= 20)
        {
            levelDimension += "16_20";
        }
        else if (level >= 21 && level <= 25)
        {
            levelDimension += "21_25";
        }
        else if (level >= 26 && level <= 30)
        {
            levelDimension += "26_30";
        }
        else if (level >= 31 && level <= 40)
        {
            levelDimension += "31_40";
        }
        else if (level >= 41 && level <= 50)
        {
            levelDimension += "41_50";
        }
        else if (level >= 51 && level <= 60)
        {
            levelDimension += "51_60";
        }
        else if (level >= 61 && level <= 70)
        {
            levelDimension += "61_70";
        }
        else if (level >= 70 && level <= 160)
        {
            levelDimension += "70_160";
        }

        return levelDimension;
    }

    private static void OnWindowOpened(WindowType windowOpened)
    {
        if (windowOpened == WindowType.Undefined)
        {
            return;
        }

        GameAnalytics.NewDesignEvent($"featureUsed:UI:windowOpen:{windowOpened}");
    }

    private static void OnTutorialProgress(int progress)
    {
        Tutorial.ProgressLevel progressLevel = (Tutorial.ProgressLevel) progress;
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "TutorialProgressLevel",
            progressLevel.ToString());
    }

    public void TrackQuestProgress(Quests.ActionTrackAnalytics.Progress progress, string questName, string progression)
    {
        var gaProgress = GAProgressionStatus.Undefined;
        switch (progress)
        {
            case Quests.ActionTrackAnalytics.Progress.Undefined:
                gaProgress = GAProgressionStatus.Undefined;
                break;
            case Quests.ActionTrackAnalytics.Progress.Started:
                gaProgress = GAProgressionStatus.Start;
                break;
            case Quests.ActionTrackAnalytics.Progress.Completed:
                gaProgress = GAProgressionStatus.Complete;
                break;
        }

        if (String.IsNullOrEmpty(progression))
        {
            GameAnalytics.NewProgressionEvent(gaProgress, "quests", questName);
        }
        else
        {
            GameAnalytics.NewProgressionEvent(gaProgress, "quests", questName, progression);
        }
    }

    public void TrackPlayerTaskStart(string taskName)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Tasks", taskName);
    }

    public void TrackPlayerTaskComplete(string taskName)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Tasks", taskName);
    }

    public void TrackStaffHire(StaffType staffType, ContractLength contractLength)
    {
        int contractDays = BaseExtensions.GetContractLengthInDays(contractLength);
        GameAnalytics.NewDesignEvent("StaffHire:" + staffType, contractDays);
    }

    public void TrackCompetitionEnter(CompetitionType competitionType, StatName stat)
    {
        GameAnalytics.NewDesignEvent($"Competition:Join:{stat}:{competitionType}");
    }

    public void TrackPlayerRegistered(string type)
    {
        GameAnalytics.NewDesignEvent("featureUsed:login:registrationComplete:" + type);
    }

    public void TrackEquipmentSpeedup(string equipmentType, string equipmentName)
    {
        GameAnalytics.NewDesignEvent($"featureUsed:speedUpExercise:{equipmentType}:{equipmentName}");
    }

    public void TrackRegularCommand(CustomerCommand cmd)
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:queueCommand:" + cmd.Name);
    }

    public void TrackRegularCustomerPurchase(int stars)
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:purchased", stars);
    }

    public void TrackRegularRetire(int stars)
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:retired", stars);
    }

    public void TrackRegularInjured()
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:getInjured");
    }

    public void TrackRegularInjurySpeedup()
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:injuryQuickRecovery");
    }

    public void TrackEntityPlaced(string entityType, string itemName, bool isBeingMoved)
    {
        GameAnalytics.NewDesignEvent($"featureUsed:placeItem:{entityType}:{itemName}:beingMoved{isBeingMoved}");
    }

    public void TrackRoomPlaced(string roomName)
    {
        GameAnalytics.NewDesignEvent($"featureUsed:placeRoom:{roomName}");
    }

    public void TrackCoinsCollect(int amount)
    {
        GameAnalytics.NewDesignEvent("featureUsed:machine:activeIncomeCollect", amount);
    }

    public void TrackOfflineIncome(int amount)
    {
        GameAnalytics.NewDesignEvent("featureUsed:machine:offlineIncomeCollect", amount);
    }

    public void TrackFurnitureRetention(string furnitureName)
    {
        GameAnalytics.NewDesignEvent("featureUsed:furnitureRetention:" + furnitureName);
    }

    public void TrackGemPopup(string fromWindow)
    {
        GameAnalytics.NewDesignEvent("featureUsed:gemPopupShown:" + fromWindow);
    }

    public void TrackCameraRotate()
    {
        GameAnalytics.NewDesignEvent("featureUsed:cameraRotate");
    }

    public void TrackEntityMoved()
    {
        GameAnalytics.NewDesignEvent("featureUsed:entityMoved");
    }

    public void TrackAscension(int customerTier)
    {
        GameAnalytics.NewDesignEvent("featureUsed:ascend", customerTier);
    }

    public void TrackDailyClaimButton(string dailyName)
    {
        GameAnalytics.NewDesignEvent("Design:FeatureUsed:ClaimTasks:" + dailyName);
    }

    private sealed class LevelUpTracker
    {
        public int prevLevel;
        public AnalyticsService service;

        internal void OnLevelChanged(int level)
        {
            int levelsGained = level - prevLevel;
            if (levelsGained > 0)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "level", levelsGained, "level",
                    "other");
                GameAnalytics.NewDesignEvent("metagame:playerLevelUp:" + level);
                GameAnalytics.SetCustomDimension01(service.GetDimensionOnLevel(level));
            }

            prevLevel = level;
        }
    }
}

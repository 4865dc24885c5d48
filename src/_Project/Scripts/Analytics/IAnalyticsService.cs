/// <summary>
/// Declares the analytics calls the game makes. Coins, gems and crowns each have sink and source
/// tracking, and XP has a source only. Each of these takes an item type, an item GUID and an
/// amount; XP amounts are floats. Real-money purchases pass a decimal amount with a currency code.
/// Further calls cover competitions, quests, tasks, regular customers, placement, income and a few
/// interface events. The interface also carries the IService, ILateInitializable and IDestroyable
/// contracts.
/// </summary>
public interface IAnalyticsService : IService, ILateInitializable, IDestroyable
{
    void TrackCoinsSink(string itemType, string itemGUID, int amount);
    void TrackCoinsSource(string itemType, string itemGUID, int amount);
    void TrackGemsSink(string itemType, string itemGUID, int amount);
    void TrackGemsSource(string itemType, string itemGUID, int amount);
    void TrackXpSource(string itemType, string itemGUID, float amount);
    void TrackCrownsSource(string itemType, string itemGUID, int amount);
    void TrackCrownsSink(string itemType, string itemGUID, int amount);
    void TrackVirtualGoodsPurchase(string currencyCode, decimal amount, string itemId);
    void TrackCompetitionPlayBegin(StatName stat);
    void TrackCompetitionPlayEnd(StatName stat, int score);
    void TrackCompetitionEnter(CompetitionType competitionType, StatName stat);
    void TrackQuestProgress(Quests.ActionTrackAnalytics.Progress progress, string questName, string progression);
    void TrackPlayerTaskStart(string taskName);
    void TrackPlayerTaskComplete(string taskName);
    void TrackDailyClaimButton(string dailyName);
    void TrackPlayerRegistered(string type);
    void TrackRegularCustomerPurchase(int stars);
    void TrackRegularInjurySpeedup();
    void TrackRegularRetire(int stars);
    void TrackEquipmentSpeedup(string equipmentType, string equipmentName);
    void TrackEntityPlaced(string entityType, string itemName, bool isBeingMoved);
    void TrackRoomPlaced(string roomName);
    void TrackCoinsCollect(int amount);
    void TrackOfflineIncome(int amount);
    void TrackFurnitureRetention(string furnitureName);
    void TrackAscension(int customerTier);
    void TrackGemPopup(string fromWindow);
    void TrackCameraRotate();
}

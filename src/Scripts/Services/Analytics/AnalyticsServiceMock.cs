/*
 * Implements IAnalyticsService with every method body left empty, so any call made through the
 * interface sends no event, checks no argument and touches no other service. Because nothing is
 * set up or subscribed, these methods can be called in any order, with null or zero arguments,
 * without side effects.
 */
using GameAnalyticsSDK;

public class AnalyticsServiceMock : IAnalyticsService
{
    public void Destroy()
    {
    }

    /// <summary>
    /// Subscribes to nothing, so Destroy has nothing to release and the two may be called in either
    /// order or not at all.
    /// </summary>
    public void LateInit()
    {
    }

    public void TrackCoinsCollect(int amount)
    {
    }

    /// <summary>
    /// Amounts of zero or below are not filtered here; every value is accepted and ignored alike.
    /// </summary>
    public void TrackCoinsSink(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackCoinsSource(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackCompetitionEnter(CompetitionType competitionType, StatName stat)
    {
    }

    public void TrackCompetitionPlayBegin(StatName stat)
    {
    }

    public void TrackCompetitionPlayEnd(StatName stat, int score)
    {
    }

    public void TrackEntityPlaced(string entityType, string itemName, bool isBeingMoved)
    {
    }

    public void TrackEquipmentSpeedup(string equipmentType, string equipmentName)
    {
    }

    public void TrackGemsSink(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackGemsSource(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackOfflineIncome(int amount)
    {
    }

    public void TrackPlayerRegistered(string type)
    {
    }

    public void TrackQuestProgress(Quests.ActionTrackAnalytics.Progress progress, string questName, string progression)
    {
    }

    public void TrackRegularCommand(CustomerCommand cmd)
    {
    }

    public void TrackRegularCustomerPurchase(int stars)
    {
    }

    public void TrackRegularInjured()
    {
    }

    public void TrackRegularInjurySpeedup()
    {
    }

    public void TrackRegularRetire(int stars)
    {
    }

    public void TrackRoomPlaced(string roomName)
    {
    }

    public void TrackStaffHire(StaffType staffType, ContractLength contractLength)
    {
    }

    /// <summary>
    /// No conversion to cents takes place; the decimal amount and currency code are ignored.
    /// </summary>
    public void TrackVirtualGoodsPurchase(string currencyCode, decimal amount, string itemId)
    {
    }

    /// <summary>
    /// The float amount is ignored, so no rounding or sign check applies.
    /// </summary>
    public void TrackXpSource(string itemType, string itemGUID, float amount)
    {
    }

    public void TrackFurnitureRetention(string equipmentName)
    {
    }

    public void TrackGemPopup(string fromWindow)
    {
    }

    public void TrackCameraRotate()
    {
    }

    public void TrackEntityMoved()
    {
    }

    public void TrackCrownsSource(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackCrownsSink(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackAscension(int customerTier)
    {
    }

    public void TrackPlayerTaskStart(string taskName)
    {
    }

    public void TrackPlayerTaskComplete(string taskName)
    {
    }

    /// <summary>
    /// The daily name is ignored, including null or empty values.
    /// </summary>
    public void TrackDailyClaimButton(string dailyName)
    {
    }
}

/*
 * Grants coins for time the player was away. During late initialization it reads the seconds
 * passed since the last cloud save and turns them into a coin amount. That amount is spread over
 * all equipment views as coins waiting to be collected.
 */
using System.Linq;
using Cloud;
using UnityEngine;

public class OfflineService : IService, ILateInitializable
{
    public OfflineService()
    {
    }

    public void LateInit()
    {
        GenerateCoins();
    }

    private void GenerateCoins()
    {
        var cloudLoadSaveService = ServiceLocator.Instance.GetService<ICloudLoadSaveService>();

        PlayerCloudData data = cloudLoadSaveService.GetPlayerData();

        var secondsDiff = data.SecondsPassedSinceSave;

        // Nothing is granted when no time has passed or the value is negative.
        if (secondsDiff <= 0)
        {
            return;
        }

        var gymService = ServiceLocator.Instance.GetService<IGymService>();
        var staffService = ServiceLocator.Instance.GetService<IStaffService>();
        var levelService = ServiceLocator.Instance.GetService<ILevelXPService>();
        var consumableService = ServiceLocator.Instance.GetService<IConsumableTracker>();

        var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
        var offlineSettings = settingsService.Load<OfflineSettings>();

        var coinsPerMinute = 1;
        var expPerLvl = levelService.ExperienceNeeded;
        double chunkLengthInSeconds = offlineSettings.MinutesOfflineChunk * 60f;

        var staffContract = staffService.GetContractFor(StaffType.Janitor);
        // The janitor contract adds its Value to the per-minute rate unless internship days are
        // the chosen consumable.
        if (staffContract != null && consumableService.ChosenConsumableType.Value != ConsumableType.InternshipDays)
        {
            coinsPerMinute += staffContract.Value;
        }

        // We account for the equipment generating coins as these are "chunks" of minutes 
        var generatedCoins =
            (int)((coinsPerMinute * ((double)expPerLvl / offlineSettings.NextLevelTotalExperienceDivider)) *
                  (secondsDiff / chunkLengthInSeconds));

        Debug.Log("Coins earned during offline: " + generatedCoins);
        var analyticsService = ServiceLocator.Instance.GetService<IAnalyticsService>();
        analyticsService.TrackCoinsSource("machineOffline", "other", generatedCoins);
        analyticsService.TrackOfflineIncome(generatedCoins);

        var equipments = gymService.AllEquipmentViews.ToList();
        // Each step gives the current view the remaining coins divided by the number of views
        // still left, so the split is exact. For example, 10 coins over 3 views gives 3, 3, then 4
        // to the first view. With no views, nothing is credited.
        for (var i = equipments.Count - 1; i >= 0; i--)
        {
            var coins = generatedCoins / (i + 1);
            equipments[i].CoinsToCollect.Value += coins;
            generatedCoins -= coins;
        }
    }
}

using System.Collections.Generic;
using Cloud;
using UnityEngine;
using UniRx;

public class AscensionService : IAscensionService
{
    public const int REGULAR_CUSTOMERS = 0;

    private ILevelXPService _levelXpService;
    private VisitDirectorSettings _visitDirectorSettings;
    public ReactiveProperty<int> CustomerTier { get; private set; }
    private List<AscensionLevelData> _ascensionLevelData;

    public void Init()
    {
        ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        ICloudLoadSaveService cloudLoadSaveService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();

        _levelXpService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
        _visitDirectorSettings = settingsService.Load<VisitDirectorSettings>();
        _ascensionLevelData = settingsService.GetAscensionLevels();
        CustomerTier = cloudLoadSaveService.GetPlayerData().SaveGame.CustomerTier;
    }

    public bool IsStuckUntilAscension()
    {
        var nextAscensionData = GetNextAscensionData();
        if (nextAscensionData == null)
        {
            return false;
        }

        return nextAscensionData.Level < _levelXpService.Level.Value + 1;
    }

    public AscensionLevelData GetNextAscensionData(int levelsForward = 0)
    {
        if (_ascensionLevelData.Count <= CustomerTier.Value + levelsForward)
        {
            #if UNITY_EDITOR
            Debug.Log("<color=red>List of Ascension Data is too short</color>");
            #endif
            return null;
        }

        return _ascensionLevelData[CustomerTier.Value + levelsForward];
    }

    public Stamina GetCustomerStamina(int tiersForward = 0)
    {
        int customerTier = CustomerTier.Value + tiersForward;
        if (_visitDirectorSettings.CustomerTiers.Length <= customerTier)
        {
            return null;
        }

        Stamina customerStamina = _visitDirectorSettings.CustomerTiers[customerTier];
        return new Stamina(customerStamina);
    }

    public void Ascend()
    {
        CustomerTier.Value++;
        Debug.Log("ASCEND!!");
    }

    public bool CanAscend(int currentCrowns)
    {
        AscensionLevelData nextAscensionLevelData = GetNextAscensionData();
        if (nextAscensionLevelData == null)
        {
            return false;
        }

        if (currentCrowns >= nextAscensionLevelData.CrownsCost)
        {
            return GetIsAllowedToAscend(nextAscensionLevelData);
        }

        return false;
    }

    private bool GetIsAllowedToAscend(AscensionLevelData ascensionLevelData)
    {
        bool ascendOnlyWhenMaxedOutLevel = _visitDirectorSettings.AscendOnlyWhenMaxedOutLevel;
        bool playerAchievedMaxLevelForNextCrownCost = ascensionLevelData.Level == _levelXpService.Level.Value &&
                                                      _levelXpService.ExperienceNeeded ==
                                                      _levelXpService.Experience.Value;
        return !ascendOnlyWhenMaxedOutLevel || playerAchievedMaxLevelForNextCrownCost;
    }
}

/*
 * Migrates a loaded save written by a build older than 1.1. Upgrade parses the save's version;
 * when needed it rewrites the customer tier, crowns and medal records, then serializes the save
 * and writes it to the cloud. The constructor reads the prestige-to-tier map and the ascension
 * level list from settings. So the settings and cloud save services must already be registered.
 */
using System;
using System.Collections.Generic;
using Cloud;
using UniRx;
using UnityEngine;

public class VersionUpgradeService : IVersionUpgradeService
{
    private readonly ICloudLoadSaveService _cloudLoadSaveService;
    private readonly List<AscensionLevelData> _ascensionLevelData;
    private readonly Dictionary<int, int> _prestigeToCustomer;

    public VersionUpgradeService()
    {
        var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();

        _prestigeToCustomer = settingsService
            .Load<VisitDirectorSettings>()
            .PrestigeToCustomerTier;

        _cloudLoadSaveService = ServiceLocator.Instance.GetService<ICloudLoadSaveService>();

        _ascensionLevelData = settingsService.GetAscensionLevels();
    }

    public IObservable<Unit> Upgrade()
    {
        var data = _cloudLoadSaveService.GetPlayerData();

        var persistedVersion = data.PersistedWithVersion;

        var version = AppVersionHelper.ParseVersionString(persistedVersion);

        Debug.LogFormat("[VersionUpgradeService] {0} -> {1}", persistedVersion, version);

        // The migration runs inside Observable.Start, and the result returns to the main thread
        // before the save is serialized and written.
        return Observable
            .Start(() =>
            {
                if (ShouldUpdateToV1_1(version))
                {
                    UpdateToV1_1(data);

                    return true;
                }

                return false;
            })
            .ObserveOnMainThread()
            .SelectMany(upgraded =>
            {
                if (upgraded)
                {
                    data.SerializeData();
                    return data.Save(false);
                }

                // When nothing changed, a single Unit is emitted at once and nothing is saved.
                return Observable.ReturnUnit();
            });
    }

    private bool ShouldUpdateToV1_1(AppVersion version)
    {
        // Example: 0.9 and 1.0.5 are upgraded, while 1.1.0 and 2.0 are not.
        return version.Major < 1 || (version.Major == 1 && version.Minor < 1);
    }

    private void UpdateToV1_1(PlayerCloudData state)
    {
        Debug.Log("[VersionUpgradeService] Upgrading to v1.1.x");
        int prestige = state.SaveGame.Prestige.Value;
        var oldTier = GetVersion1_0CustomerTier(prestige);
        
        int gymLevel = state.SaveGame.Level.Value;
        var newTier = GetV1_1CustomerTier(gymLevel);
        
        state.SaveGame.CustomerTier.Value = newTier;

        // Crowns stay as they are when the old prestige had no tier (-1) or the tiers are equal.
        // Moving up resets them to 0, and moving down refunds the cost of the lost tiers.
        if(oldTier >= 0)
        {
            if(oldTier < newTier)
            {
                state.SaveGame.Crowns.Value = 0;
            }
            else if(oldTier > newTier)
            {
               state.SaveGame.Crowns.Value = GetCrownsCompensationForTierReduction(oldTier, newTier);
            }
        }
        
        var competitions = state.SaveGame.CompetitionsState;
        
        // Copies each medal entry into the new dictionaries, overwriting entries with the same key
        // and keeping any others.
        foreach(var displayed in competitions.MedalsDisplayed)
        {
            competitions.MedalsDisplayedNew[displayed.Key] = displayed.Value;
        }

        foreach (var earned in competitions.MedalsEarned)
        {
            competitions.MedalsEarnedNew[earned.Key] = earned.Value;
        }
    }
    
    private int GetVersion1_0CustomerTier(int prestigeLevel)
    {
        if (!_prestigeToCustomer.ContainsKey(prestigeLevel))
        {
            return -1;
        }

        return _prestigeToCustomer[prestigeLevel];
    }

    private int GetV1_1CustomerTier(int gymLevel)
    {
        // Returns the index of the first ascension level whose Level is at least the gym level, or
        // Count if none is. Example: levels 5, 10 and 20 give tier 0 for gym level 3, tier 2 for
        // level 12 and tier 3 for level 25.
        int tierIndex = _ascensionLevelData.Count;

        for (int i = 0; i < _ascensionLevelData.Count; i++)
        {
            if (_ascensionLevelData[i].Level >= gymLevel)
            {
                tierIndex = i;
                break;
            }
        }

        return tierIndex;
    }

    private int GetCrownsCompensationForTierReduction(int oldTier, int newTier)
    {
        var sum = 0;

        // Example: going from tier 3 down to tier 1 refunds the CrownsCost of entries 1 and 2.
        for (int i = newTier; i < oldTier; i++)
        {
            sum += _ascensionLevelData[i].CrownsCost;
        }
        
        return sum;
    }
}

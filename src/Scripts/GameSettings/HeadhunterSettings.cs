/*
 * Holds a level cost multiplier and a divisor, both zero until set in the asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HeadhunterSettings", menuName = "Settings/Headhunter")]
public class HeadhunterSettings : GymWorld.Settings {

    public float LevelCostMultiplier;
    public float BoughtContractsDivisor;
}

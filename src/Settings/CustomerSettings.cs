/*
 * Customer tuning asset, also typed as an IEntity, grouping speed-up timing per stamina tier, the
 * preferred-furniture multiplier, AI takeover timing, and injury durations, gem cost, chance and
 * minimum level.
 */
using UnityEngine;
using AI;

[CreateAssetMenu(fileName = "Customer", menuName = "Settings/Customer")]
public class CustomerSettings : GymWorld.Settings, IEntity
{
    [Tooltip("Index is stamina tier")] public float[] TimeLeftToSpeedUp;
    public float PreferedFurnitureBonusMultiplier = 2f;
    public int RegularUpgradeStaminaTypeAfter = 3;
    public float RegularAITakeoverTime = 15f;
    [Header("Injuries")] public float RegularInjuryRecoveryBaseDuration = 300f;
    public float RegularInjuryExtraTimeWithoutMasseuse = 2700f;
    public int RegularInjurySpeedUpGemCost = 2;
    public int RegularInjuryIntenseExtraTime = 120;
    public int RegularInjuryHarshExtraTime = 300;
    /// <summary>
    /// Probability from 0 to 1; the default 0.07 is a 7 percent chance.
    /// </summary>
    [Range(0f, 1f)]public float RegularInjuryChance = 0.07f;
    public int AllowInjuryAtLevel = 5;
}

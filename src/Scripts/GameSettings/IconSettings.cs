/*
 * Holds the game's icon sprites and hands them out by key. Most sprites are private serialized
 * fields reached only through the three lookup methods, while three are also public. GetIcon picks
 * by IconType, GetContractRewardIcon by the contract length's integer value, and GetGemItemSprite
 * by shop item name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameIcons", menuName = "Settings/Icons")]
public class IconSettings : GymWorld.Settings
{
    public Sprite CoinsIcon;
    public Sprite TimerIcon;
    public Sprite MaleIcon;
    [SerializeField]
    private Sprite XPIcon;
    [SerializeField]
    private Sprite CrownIcon;
    [SerializeField]
    private Sprite StaffIcon;
    [SerializeField]
    private Sprite HardCurrencyIcon;
    [SerializeField]
    private Sprite GoToCommandIcon;
    [SerializeField]
    private Sprite RetentionIcon;
    [SerializeField]
    private Sprite DecorationRadiusIcon;
    [SerializeField]
    private Sprite StaminaIcon;
    [SerializeField]
    private Sprite FemaleIcon;

    [Space(10)]
    [SerializeField]
    private Sprite[] ContractRewardIcons;

    [Space(10)]
    [SerializeField]
    private Sprite StrengthIcon;
    [SerializeField]
    private Sprite SpeedIcon;
    [SerializeField]
    private Sprite BeautyIcon;

    [Space(10)]
    [SerializeField]
    private Sprite GemChest1;
    [SerializeField]
    private Sprite GemChest2;
    [SerializeField]
    private Sprite GemChest3;
    [SerializeField]
    private Sprite GemChest4;
    [SerializeField]
    private Sprite GemChest5;

    /// <summary>
    /// Returns null for any IconType without a case. For example, GoToCommand maps to
    /// GoToCommandIcon, while an unlisted value falls to default.
    /// </summary>
    public Sprite GetIcon(IconType type) 
    {
        switch (type)
        {
            case IconType.Coins:
                return CoinsIcon;
            case IconType.Crowns:
                return CrownIcon;
            case IconType.Staff:
                return StaffIcon;
            case IconType.HardCurrency:
                return HardCurrencyIcon;
            case IconType.GoToCommand:
                return GoToCommandIcon;
            case IconType.Timer:
                return TimerIcon;
            case IconType.Retention:
                return RetentionIcon;
            case IconType.DecorationRadius:
                return DecorationRadiusIcon;
            case IconType.Stamina:
                return StaminaIcon;
            case IconType.Male:
                return MaleIcon;
            case IconType.Female:
                return FemaleIcon;
            case IconType.Strength:
                return StrengthIcon;
            case IconType.Speed:
                return SpeedIcon;
            case IconType.Beauty:
                return BeautyIcon;
            case IconType.XPIcon:
                return XPIcon;
            default:
                return null;
        }
    }

    /// <summary>
    /// Uses the enum's integer value as an array index, so the array order in the asset must follow
    /// ContractLength's values. Any value at or past the array length throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Sprite GetContractRewardIcon (ContractLength contractLength)
    {
        return ContractRewardIcons[(int)contractLength];
    }

    /// <summary>
    /// Matches exact, case-sensitive item names to the five chest sprites. Any other name, null
    /// included, falls back to GemChest1, so a misspelled name shows the smallest chest without an
    /// error.
    /// </summary>
    public Sprite GetGemItemSprite (string itemName)
    {
        switch (itemName)
        {
            case "Gems":
                return GemChest1;
            case "Pile of Gems":
                return GemChest2;
            case "Small Gem Chest":
                return GemChest3;
            case "Medium Gem Chest":
                return GemChest4;
            case "Large Gem Chest":
                return GemChest5;
            default:
                return GemChest1;
        }
    }
}

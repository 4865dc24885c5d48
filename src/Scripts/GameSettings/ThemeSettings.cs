/*
 * Colour palette for the general UI, gym highlight, customers, flying text and six stamina types.
 * Two helpers choose card colours by VIP status.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Theme", menuName = "Settings/Theme")]
public class ThemeSettings : GymWorld.Settings
{
    [Header("General")]
    public Color MainColor1;
    public Color MainColor2;
    public Color InactiveColor;
    public Color InactiveColorBrighter;
    public Color NegativeColor;
    public Color CoinsColor;

    [Header("Gym")]
    public Color HighlightTint;

    [Header("Customers")]
    public Color StrainInjuredColor;
    public Color VipShopCardMainColor;
    public Color VipShopCardInactiveColor;

    [Header("FlyingTextWidget")]
    public Color PositiveIconColor;
    public Color NegativeIconColor;

    [Header("Stamina")]
    public Color StaminaType0Color;
    public Color StaminaType1Color;
    public Color StaminaType2Color;
    public Color StaminaType3Color;
    public Color StaminaType4Color;
    public Color StaminaType5Color;

    /// <summary>
    /// VIP cards get their own main colour, and every other card shares the general MainColor1.
    /// </summary>
    public Color GetMainCardColor(bool isVip)
    {
        return isVip ? VipShopCardMainColor : MainColor1;
    }

    /// <summary>
    /// Same split for inactive cards: VipShopCardInactiveColor or the general InactiveColor.
    /// </summary>
    public Color GetInactiveCardColor(bool isVip)
    {
        return isVip ? VipShopCardInactiveColor : InactiveColor;
    }
}

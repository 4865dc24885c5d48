/*
 * Tuning values for the focuser, made as an asset from the Settings/Focuser menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Focuser", menuName = "Settings/Focuser")]
public class FocuserSettings : GymWorld.Settings
{
    /// <summary>
    /// A const is compile-time and the same for every asset, so no inspector value can change it.
    /// </summary>
    [HideInInspector] public const float FocusZoom = 6f;
    [Range(0f, 1f)]
    public float Transparency = 0.5f;
    
    public Vector2 BorderForUIElements = new Vector2(10, 10);
    public float ScreenPosPercentOfWidth = 0.66f;
    public float ScreenPosPercentOfHeight = 0.5f;

    //Focuser
    public float NextButtonAppearanceDelay = 1f;
}

/*
 * Spawns a floating number with an icon at a world position, moves it up, waits, then destroys it.
 * The prefab, icons and colours come from settings that Init loads, so Init must run before
 * ShowFlyingText.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyingTextService : IFlyingTextService, IInitializable
{
    /// <summary>
    /// Indexed by the integer value of options.Type, so each Type value maps to the entry at that
    /// position.
    /// </summary>
    private static readonly IconType[] ICONS =
        {IconType.Coins, IconType.XPIcon, IconType.Crowns, IconType.Strength, IconType.Speed, IconType.Beauty};

    private FlyingTextSettings _settings;
    private IconSettings _iconSettings;
    private ThemeSettings _themeSettings;

    public void Init()
    {
        var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        _settings = settingsService.Load<FlyingTextSettings>();
        _iconSettings = settingsService.Load<IconSettings>();
        _themeSettings = settingsService.Load<ThemeSettings>();
    }

    public void ShowFlyingText(FlyingTextOptions options)
    {
        var flyingText = Object.Instantiate(_settings.FlyingTextPrefab, options.WorldPos, Quaternion.identity);
        // Zero and positive values get a leading plus: 5 shows "+5", and -3 shows "-3" because the
        // minus comes from the number itself.
        flyingText.GetComponentInChildren<Text>().text = (options.Value >= 0 ? "+" : "") + options.Value;

        var icon = flyingText.GetComponentInChildren<Image>();
        icon.sprite = _iconSettings.GetIcon(ICONS[(int) options.Type]);
        icon.color = options.Value >= 0 ? _themeSettings.PositiveIconColor : _themeSettings.NegativeIconColor;

        // The rise lasts MoveUpTime, then the text stays for HangTime before the object is
        // destroyed.
        DOTween.Sequence()
            .Append(flyingText.transform.DOMove(options.WorldPos + Vector3.up * _settings.MoveUpDistance, _settings.MoveUpTime))
            .AppendInterval(_settings.HangTime)
            .AppendCallback(() => Object.Destroy(flyingText));
    }
}

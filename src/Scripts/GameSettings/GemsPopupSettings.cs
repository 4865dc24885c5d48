/*
 * Popup titles and texts for gems and for lacking hard currency, plus the coin price of one gem,
 * 1000 by default.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "GemsPopup", menuName = "Settings/GemsPopup")]
public class GemsPopupSettings : Settings
{
    public string Title;
    [TextArea(1, 5)] public string Contents;
    public string TitleNotEnoughHC;
    public string ContentsNotEnoughHC;
    [Space(10)] public int CoinsFor1Gem = 1000;
}

/*
 * Asset-menu settings holding a string array of ascension widget tips, set in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Texts", menuName = "Settings/Texts")]
public class TextsSettings : GymWorld.Settings
{
    public string[] AscensionWidgetTips;
}

/*
 * Hire and dismiss label texts for the regulars shop.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RegularShopSettings", menuName = "Settings/RegularShop")]
public class RegularShopSettings : GymWorld.Settings
{
    public string HireText;
    public string DismissText;
}

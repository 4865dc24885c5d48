/*
 * Text for confirming a deletion and the share of price given back, a quarter by default.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Placement", menuName = "Settings/Placement")]
public class PlacementSettings : Settings
{
    public string ConfirmDeletionTitle;
    [TextArea(1,5)]
    public string ConfirmDeletionContent;

    public float PercentOfPriceRedeemedOnDeletion = 0.25f;
}

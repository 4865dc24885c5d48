/*
 * Settings asset holding a single Duration value, which defaults to 72 hours.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ConsumablesSettings", menuName = "Settings/ConsumablesSettings")]
public class ConsumablesSettings:GymWorld.Settings
{
    [Tooltip("In hours")] public int Duration=72;
}

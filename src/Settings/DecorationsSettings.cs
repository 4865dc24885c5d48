/*
 * Settings asset with one interval, 30 seconds by default, for crown gathering.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Settings/Decorations")]
public class DecorationsSettings : GymWorld.Settings
{
    public float SecondsBetweenCrownsGathering = 30f;
}

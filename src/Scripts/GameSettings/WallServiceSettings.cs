/*
 * Holds the prefab used for walls.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WallService", menuName = "Settings/WallService")]
public class WallServiceSettings : GymWorld.Settings
{
    public GameObject WallPrefab;
}

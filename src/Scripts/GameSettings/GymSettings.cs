/*
 * Gym size limits and camera bounds offset; the Xbound default spans −5 to 5, while Zbound is 5 to
 * 5.
 */
using UnityEngine;



[CreateAssetMenuAttribute(fileName = "Gym", menuName = "Settings/Gym")]
public class GymSettings : GymWorld.Settings
{
	public Vector3 GymMaxSize = new Vector3(1000f, 4f, 1000f);
	public SizeBounds CameraBoundsOffset = new SizeBounds() { Xbound = new Vector2(-5, 5), Zbound = new Vector2(5, 5) };
}

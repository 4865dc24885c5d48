/*
 * Prefab and motion timing for floating text: rise distance, rise time and hang time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FlyingText", menuName = "Settings/FlyingText")]
public class FlyingTextSettings : GymWorld.Settings
{
	public GameObject FlyingTextPrefab;
	public float MoveUpDistance=1f;
	public float MoveUpTime=2f;
	public float HangTime=.5f;
}

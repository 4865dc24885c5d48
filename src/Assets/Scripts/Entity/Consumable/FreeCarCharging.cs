/*
 * Consumable asset with no members of its own beyond its base class.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FreeCarCharging", menuName = "Entity/Consumable/FreeCarCharging")]
public class FreeCarCharging : Consumable
{
}

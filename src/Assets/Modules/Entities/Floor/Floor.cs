/*
 * Floor entity, creatable from the asset menu and tagged with a FloorType.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Floor", menuName = "Entity/Floor")]
public class Floor : PhysicalEntity
{
	public FloorType FloorType;
}

/// <summary>
/// Maps gym equipment to the gym floor and furniture to the lounge; any other entity yields null.
/// </summary>
public static class EntityExt
{
	public static FloorType? GetExpectedFloorType(this Entity e)
	{
		if (e is GymEquipment)
		{
			return FloorType.Gym;
		}
		if (e is Furniture)
		{
			return FloorType.Lounge;
		}
		return null;
	}
}

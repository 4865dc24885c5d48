/// <summary>
/// Kinds of floor: gym, lounge, entrance and door connector.
/// </summary>
public enum FloorType
{
	Gym,
	Lounge,
	Entrance,
	DoorConnector
}

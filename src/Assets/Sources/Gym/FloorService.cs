/*
 * Maps a world height to a floor index, with floors 3 units apart.
 */
using UnityEngine;

public class FloorService : IFloorService
{
    private const float FLOOR_HEIGHT = 3f;

    public int GetFloor(GameObject entityGo)
    {
        // A y of 4.6 gives 1.53, which rounds to floor 2.
        return Mathf.RoundToInt(entityGo.transform.position.y / FLOOR_HEIGHT);
    }

    public Vector3 GetCurrentFloorPosition()
    {
        return Vector3.zero;
    }
}

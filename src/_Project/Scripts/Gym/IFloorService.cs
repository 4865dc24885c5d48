/*
 * Returns an entity's floor number and the current floor's position.
 */
using UnityEngine;

public interface IFloorService : IService
{
    int GetFloor(GameObject entityGo);
    Vector3 GetCurrentFloorPosition();
}

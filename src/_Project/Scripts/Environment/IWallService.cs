/*
 * Declares floor restrictions for rooms, a serializable pair of X and Z bounds, and a service that
 * builds, shows and hides walls.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public enum RoomRestriction
{
    NoRestriction,
    Floor1Only,
    Floor2Only,
    Floor1Foundation
}

[System.Serializable]
public struct SizeBounds
{
    public Vector2 Xbound;
    public Vector2 Zbound;
}

public interface IWallService : IService
{
    void ShowAllWalls();
    void HideAllWalls();
    /// <summary>
    /// tempFlooring is optional; each item pairs a position with a Floor.
    /// </summary>
    void CreateWalls(IEnumerable<Tuple<Vector3, Floor>> tempFlooring = null);
}

/*
 * Keeps per-floor spatial grids of occupied collision points for floor tiles, other entities,
 * walls and temporary floor markers, and answers point queries against them. An entity is added or
 * removed by stamping each point its CollisionMatrix yields at its position. Array queries fill a
 * caller-supplied bool array whose indices line up with the matrix's collision points. The add
 * methods and single-point queries use only floor index 0, while array queries and RemoveEntity
 * take a floor index.
 */
using System.Linq;
using SpaceArray2D;
using UnityEngine;

public class CollisionService : IService
{
    private const int BLOCKSIZE = 20;

    private readonly int _floorCount;
    
    private SpaceArray2DClass<IEntityView>[] _floorCollision;
    private SpaceArray2DClass<IEntityView>[] _entityCollision;
    private SpaceArray2DClass<Wall>[] _wallsCollision;

    private SpaceArray2D<bool>[] _tempFloorCollision;

    public CollisionService(int floorCount)
    {
        _floorCount = floorCount;
        InitCollisionData();
    }

    /// <summary>
    /// Marks each collision point of the matrix at worldPos that has a floor tile on the given
    /// floor.
    /// </summary>
    public void GetFloorCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, int floor, bool[] collisions)
    {
        SpaceArray2DClass<IEntityView> collData = _floorCollision[floor];
        GetCollisions(worldPos, collisionMatrix, collData, collisions);
    }
    
    /// <summary>
    /// The result is true where no floor exists. Because inversion runs after OR-ing, an entry that
    /// was already true on entry ends up false.
    /// </summary>
    public void GetNoFloorCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, int floor, bool[] collisions)
    {
        GetFloorCollisions(worldPos, collisionMatrix, floor, collisions);
        // Invert collision
        for (int i = 0; i < collisions.Length; i++)
        {
            collisions[i] = !collisions[i];
        }
    }

    public void GetEntityCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, int floor, bool[] collisions)
    {
        SpaceArray2DClass<IEntityView> collData = _entityCollision[floor];
        GetCollisions(worldPos, collisionMatrix, collData, collisions);
    }

    /// <summary>
    /// Marks points whose floor tile is an entrance or, when floorType is given, of a different
    /// type; with floorType null only entrances count. Points without floor are left unchanged.
    /// Every entity in the floor grid is cast to Floor, which AddEntity ensures for floor 0.
    /// </summary>
    public void GetCollisionsFloorAtOfType(Vector3 worldPos, CollisionMatrix collisionMatrix, FloorType? floorType, int floor, bool[] collisions)
    {
        SpaceArray2DClass<IEntityView> collData = _floorCollision[floor];
        Vector2Int[] collisionPoints = collisionMatrix.GetCollisionPoints(worldPos).ToArray();
        for (int i = 0; i < collisionPoints.Length; i++)
        {
            Vector2Int cp = collisionPoints[i];
            IEntityView entityView = collData.Get(cp);
            if (entityView == null)
            {
                continue;
            }

            Floor floorEntity = (Floor)entityView.Entity;
            var isEntrance = floorEntity.FloorType == FloorType.Entrance;
            var isSameType = floorType.HasValue ? (floorEntity.FloorType == floorType && floorType.HasValue) : true;
            collisions[i] |= (isEntrance || !isSameType);
        }
    }

    /// <summary>
    /// Counts both real floor tiles and temporary floor markers on floor 0.
    /// </summary>
    public bool IsFloorAt(Vector3 worldPos)
    {
        SpaceArray2DClass<IEntityView> collData = _floorCollision[0];
        Vector2Int point = CollisionMatrix.ToCollisionPoint(worldPos);
        return collData.HasItem(point) || _tempFloorCollision[0].Get(point);
    }

    public bool IsFloorAt(Vector2Int collisionPoint)
    {
        SpaceArray2DClass<IEntityView> collData = _floorCollision[0];
        return collData.HasItem(collisionPoint) || _tempFloorCollision[0].Get(collisionPoint);
    }

    public IEntityView GetEntityAt(Vector3 worldPosition)
    {
        Vector2Int pos = CollisionMatrix.ToCollisionPoint(worldPosition);
        SpaceArray2DClass<IEntityView> collData = _entityCollision[0];
        return GetEntityAt(collData, pos);
    }

    public IEntityView GetFloorAt(Vector3 worldPosition, bool debug = false)
    {
        Vector2Int pos = CollisionMatrix.ToCollisionPoint(worldPosition);
        if (debug)
        {
            Debug.LogFormat("worldPos {0} point {1}", worldPosition, pos);
        }
        SpaceArray2DClass<IEntityView> collData = _floorCollision[0];
        
        return GetEntityAt(collData, pos);
    }

    /// <summary>
    /// Floor entities go to the floor grid and everything else to the entity grid; only floors pass
    /// the debug flag on.
    /// </summary>
    public void AddEntity(IEntityView entityView, CollisionMatrix matrix, bool debug = false)
    {
        if (entityView.Entity is Floor)
        {
            ApplyCollisionMatrix(entityView, _floorCollision[0], matrix, debug);
            return;
        }

        ApplyCollisionMatrix(entityView, _entityCollision[0], matrix);
    }
    /// <summary>
    /// Removal clears the points the matrix yields at the entity's current Position. It needs the
    /// same matrix used when adding, and if the entity has moved since then, its old points stay.
    /// </summary>
    public void RemoveEntity(IEntityView entityView, CollisionMatrix matrix, int floor = 0)
    {
        if (entityView.Entity is Floor)
        {
            RemoveCollisionMatrix(entityView, matrix, _floorCollision[floor]);
            return;
        }

        RemoveCollisionMatrix(entityView, matrix, _entityCollision[floor]);
    }

    /// <summary>
    /// Replaces every grid with a new empty one rather than clearing the existing grids.
    /// </summary>
    public void ClearAllCollisionData()
    {
        InitCollisionData();
    }
    
    public Wall GetWallAt(Vector3 worldPos)
    {
        SpaceArray2DClass<Wall> collData = _wallsCollision[0];

        Vector2Int pos = CollisionMatrix.ToCollisionPoint(worldPos);
        return collData.Get(pos);
    }

    /// <summary>
    /// A wall occupies only the single point at its transform position.
    /// </summary>
    public void AddWall(Wall wall)
    {
        SpaceArray2DClass<Wall> collData = _wallsCollision[0];

        Vector2Int point = CollisionMatrix.ToCollisionPoint(wall.transform.position);
        collData.Add(point, wall);
    }

    public void RemoveAllWalls()
    {
        _wallsCollision[0].Clear();
    }

    /// <summary>
    /// The marker makes IsFloorAt report floor at this point until RemoveTempCollisions clears all
    /// markers.
    /// </summary>
    public void AddTempFloorCollision(Vector3 worldPos)
    {
        SpaceArray2D<bool> collData = _tempFloorCollision[0];

        Vector2Int point = CollisionMatrix.ToCollisionPoint(worldPos);
        collData.Add(point, true);
    }

    public void RemoveTempCollisions()
    {
        _tempFloorCollision[0].Clear();
    }
    
    /// <summary>
    /// Allocates one grid of each kind per floor. Every floor-0 access needs a floorCount of at
    /// least 1.
    /// </summary>
    private void InitCollisionData()
    {
        _floorCollision = new SpaceArray2DClass<IEntityView>[_floorCount];
        _entityCollision = new SpaceArray2DClass<IEntityView>[_floorCount];
        _wallsCollision = new SpaceArray2DClass<Wall>[_floorCount];

        _tempFloorCollision = new SpaceArray2D<bool>[_floorCount];
        
        for (int i = 0; i < _floorCount; i++)
        {
            _floorCollision[i] = new SpaceArray2DClass<IEntityView>(BLOCKSIZE);
            _entityCollision[i] = new SpaceArray2DClass<IEntityView>(BLOCKSIZE);
            _wallsCollision[i] = new SpaceArray2DClass<Wall>(BLOCKSIZE);
            _tempFloorCollision[i] = new SpaceArray2D<bool>(BLOCKSIZE);
        }
    }

    /// <summary>
    /// Hits are OR-ed into the array, so entries already true stay true. The array must hold at
    /// least as many entries as the matrix yields points.
    /// </summary>
    private void GetCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, SpaceArray2DClass<IEntityView> collisionStructure, bool[] collisions)
    {
        Vector2Int[] collisionPoints = collisionMatrix.GetCollisionPoints(worldPos).ToArray();
        for (int i = 0; i < collisionPoints.Length; i++)
        {
            Vector2Int cp = collisionPoints[i];
            collisions[i] |= collisionStructure.HasItem(cp);
        }
    }
    
    private IEntityView GetEntityAt(SpaceArray2D<IEntityView> collisionStructure, Vector2Int point)
    {
        return collisionStructure.Get(point);
    }

    private void ApplyCollisionMatrix(IEntityView entityView, SpaceArray2D<IEntityView> collisionStructure, CollisionMatrix collisionMatrix, bool debug = false)
    {
        if (debug)
        {
            Debug.LogFormat("worldpos {0}", entityView.Position);
        }
        foreach (var point in collisionMatrix.GetCollisionPoints(entityView.Position))
        {
            if (debug)
            {
                Debug.LogFormat("Add collision point {0}", point);
            }
            collisionStructure.Add(point, entityView);
        }
    }
    
    /// <summary>
    /// Removal is by point only; the entity occupying each point is not compared with entityView.
    /// </summary>
    private void RemoveCollisionMatrix(IEntityView entityView, CollisionMatrix collisionMatrix, SpaceArray2DClass<IEntityView> collisionStructure)
    {
        foreach (var point in collisionMatrix.GetCollisionPoints(entityView.Position))
        {
            collisionStructure.Remove(point);
        }
    }
}

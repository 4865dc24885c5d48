/*
 * Lets the player position a room as a preview, rotate it in 90-degree steps and buy it into the
 * gym. PlaceRoom stores the room, centres the preview on the camera view and pauses time. It then
 * rebuilds the preview's colliders, visuals and ring of empty neighbour offsets. Each drag or
 * rotation reruns CheckPlace, which tests bounds, overlap and connection, tints the preview and
 * lays temporary floor collisions and walls. Confirming passes a callback to the purchase service
 * that creates the real entities and fires OnRoomPlaced. Any change of IsOpened to false runs
 * CleanUp, which restores walls, navmesh, speech bubbles and time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class RoomPlacer : MonoBehaviour, IRoomPlacerService
{
    [Header("Prefabs")]
    [SerializeField]
    GameObject ConfirmWidgetPrefab;

    [Header("Preference")]
    [SerializeField]
    Transform RoomVisualContainer;
    [SerializeField]
    Transform CollidersContainer;

    ISettingsService _settingsService;
    EntitySelection.IEntitySelectionService _entitySelectionService;
    IWindowService _windowService;
    IGymService _gym;
    IGymNavMeshBuilder _gymNavMeshBuilderService;
    IWallService _wallService;
    ITimeController _timeController;
    ISoundService _soundService;
    CollisionService _collisionService;
    IAnalyticsService _analytics;

    ConfirmWidget _confirmWidget;
    Room _room;
    /// <summary>
    /// Offsets from the room origin, already rotated, of empty neighbour cells around the room's
    /// floor footprint; CanPlace shifts them by the current position.
    /// </summary>
    List<Vector3> _roomAdjacency;
    Quaternion _roomRotation;
    ISubject<Unit> _onRoomPlacedSubject;
    /// <summary>
    /// Preview instances of DoorConnector entities, kept inactive unless CanPlace finds floor
    /// beside them.
    /// </summary>
    List<GameObject> _doorConnectorsVisual;
    List<GameObject> _doorConnectorsActive; // Door connectors that on the last check would be in gym adjacent to a placed floor
    /// <summary>
    /// Preview instances other than door connectors; these are the ones TintVisual colours.
    /// </summary>
    List<GameObject> _visualGOs;

    /// <summary>
    /// Taken from GymSettings.GymMaxSize; only x and z are used, as bounds in IsTileOutOfBounds.
    /// </summary>
    Vector3 _gymSizeConstraints;

    /// <summary>
    /// The four neighbour steps used both to build the adjacency ring and to test door connectors
    /// against existing floor.
    /// </summary>
    readonly Vector3[] _adjacentDirections = new Vector3[] { Vector3.forward * 0.5f, Vector3.back * 0.5f, Vector3.left * 0.5f, Vector3.right * 0.5f };

    public ReactiveProperty<bool> IsOpened { get; set; }
    /// <summary>
    /// Starts room placing
    /// </summary>
    /// <param name="room"></param>
    public void PlaceRoom(Room room)
    {
        _room = room;
        // Each placement starts unrotated; walls stay hidden while the preview is shown.
        _roomRotation = Quaternion.identity;
        _wallService.HideAllWalls();

        // Place room position at the middle of the screen

        transform.position = Camera.main.GetPositionAtMiddleOfCamera();

        // This ends in CheckPlace, so the confirm button state and tint are set before the widget
        // appears.
        CreateRoomCollidersAndVisual();

        _confirmWidget.IsDeleteButtonVisible = false;
        _confirmWidget.IsCancelButtonVisible  = true;
        _confirmWidget.IsRotationButtonVisible = true;
        _confirmWidget.gameObject.SetActive(true);
        _timeController.Pause(true);
        IsOpened.Value = true;

        // Speech bubbles are hidden during placement and shown again in CleanUp.
        var customers = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>().Customers;
        foreach (var customer in customers)
            customer.ShowSpeechBubble(false);
    }

    public IObservable<Unit> OnRoomPlaced()
    {
         // Created lazily so a subscriber arriving before Awake still gets the subject that Awake
         // will keep.
         return _onRoomPlacedSubject ?? (_onRoomPlacedSubject = new Subject<Unit>());
    }

    void Awake()
    {
        // Add ConfirmWidget
        var confirmWidgetGO = Instantiate(ConfirmWidgetPrefab, transform);

        _confirmWidget = confirmWidgetGO.GetComponent<ConfirmWidget>();
        _confirmWidget.Confirmed += ConfirmPlace;
        _confirmWidget.Canceled += CancelPlace;
        _confirmWidget.RotateRight += RotateRight;
        _confirmWidget.gameObject.SetActive(false);
        _confirmWidget.IsRotationButtonVisible = true;

        if (_onRoomPlacedSubject == null)
        {
            _onRoomPlacedSubject = new Subject<Unit>();
        }

        _doorConnectorsVisual = new List<GameObject>();
        _roomAdjacency = new List<Vector3>();
        _doorConnectorsActive = new List<GameObject>();
        _visualGOs = new List<GameObject>();

        IsOpened = new ReactiveProperty<bool>(false);

        // Register global service
        Singleton<ServiceLocator>.Instance.RegisterService(this);
    }

    void Start()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        _settingsService = locator.GetService<ISettingsService>();
        _entitySelectionService = locator.GetService<EntitySelection.IEntitySelectionService>();
        _windowService = locator.GetService<IWindowService>();
        _gym = locator.GetService<IGymService>();
        _gymNavMeshBuilderService = locator.GetService<IGymNavMeshBuilder>();
        _wallService = locator.GetService<IWallService>();
        _timeController = locator.GetService<ITimeController>();
        _soundService = locator.GetService<ISoundService>();
        _collisionService = locator.GetService<CollisionService>();
        _analytics = locator.GetService<IAnalyticsService>();
        _gymSizeConstraints = _settingsService.Load<GymSettings>().GymMaxSize;

        _windowService.Register(WindowType.RoomPlacer, IsOpened);
        // ReactiveProperty emits its current false value on subscribe, so CleanUp runs once at
        // start; the null _room guard makes that call do nothing. AddTo ties the subscription to
        // this component.
        IsOpened.Where(isOpened => !isOpened).Subscribe(_ => CleanUp()).AddTo(this);
    }

    // Colliders over the room's floor cells, to grab and drag the room preview
    void CreateColliders()
    {
        var floorTiles = _settingsService.GetFloorTiles();

        // Only entities whose name matches a floor tile get colliders, so equipment and door
        // connectors are not grab handles.
        foreach (var tuple in _room.RoomData.Floors[0].Entities.Where(tuple => tuple.Name != "DoorConnector"))
        {
            Floor floor = floorTiles.FirstOrDefault(tile => tile.Name == tuple.Name);
            if (floor == null)
                continue;

            // Points are rotated but not offset by the room position, because they become local
            // positions under CollidersContainer.
            foreach (Vector3 point in floor.CollisionMatrix.GetWorldCollisionPoints(RotateLocalPoint(tuple.Position)))
            {
                var colliderGO = new GameObject("RoomCollider");
                colliderGO.transform.SetParent(CollidersContainer, false);
                colliderGO.transform.localPosition = point;
                // A flat box one collision cell wide and 0.1 high, enough to be hit by drag rays.
                colliderGO.AddComponent<BoxCollider>().size = new Vector3(CollisionMatrix.COLLISION_TO_WORLD, 0.1f, CollisionMatrix.COLLISION_TO_WORLD);

                // Dragging any cell moves the whole placer transform in steps of one collision
                // cell, and every step reruns CheckPlace; the subscription dies with the collider.
                var draggable = colliderGO.AddComponent<Draggable>();
                draggable.DragTransform = transform;
                draggable.DragStep = CollisionMatrix.COLLISION_TO_WORLD;
                draggable.OnDrag().Subscribe(_ => CheckPlace()).AddTo(draggable);
            }
        }
    }

    void OnDestroy()
    {
        _confirmWidget.Confirmed -= ConfirmPlace;
        _confirmWidget.Canceled -= CancelPlace;
        _confirmWidget.RotateRight -= RotateRight;
    }

    void ConfirmPlace()
    {
        PurchasableEntityData purchasable = _room.Purchasable;
        // Entities are created and analytics sent before IsOpened goes false, because CleanUp then
        // clears _room.
        Action onConfirm = () =>
        {
            AddEntitiesFromRoom();
           
            _analytics.TrackRoomPlaced(_room.GetName());
            _onRoomPlacedSubject.OnNext(Unit.Default);
            _soundService.PlaySfx("Placement");

            IsOpened.Value = false;
        };

        Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().Purchase(purchasable.CoinsCost, purchasable.GemsCost, onConfirm, "room", _room.GetName(), "-");
    }
    void CancelPlace()
    {
        IsOpened.Value = false;
    }
    void RotateRight()
    {
        // Pre-multiplying adds 90 degrees about up per press; four presses return to the start.
        // Everything is rebuilt because positions are baked into the preview when created.
        _roomRotation = Quaternion.AngleAxis(90, Vector3.up) * _roomRotation;
        CreateRoomCollidersAndVisual();
    }

    void CheckPlace()
    {
        if (_room == null)
        {
            return;
        }

        // Clears temporary floor collisions from the previous check's CreateWalls before CanPlace
        // queries the collision service.
        _collisionService.RemoveTempCollisions();
        // All connectors are hidden first; CanPlace shows again only those touching floor.
        _doorConnectorsVisual.ForEach(dc => dc.SetActive(false));

        _entitySelectionService.SelectedRegularCustomer = null;

        bool canPlace = CanPlace();
        _confirmWidget.IsConfirmButtonEnabled = canPlace;
        TintVisual(canPlace ? Color.white : Color.red);
        // Walls are rebuilt for the preview whether or not the place is valid.
        CreateWalls();
    }

    bool IsTileOutOfBounds(Vector3 tilePos)
    {
        // Bounds are exclusive: x must lie strictly between 0 and GymMaxSize.x, z strictly between
        // -4.5 and GymMaxSize.z - 4.5. With GymMaxSize.z = 30, z = 25.4 passes and z = 25.5 fails.
        return (tilePos.x <= 0f || tilePos.x >= _gymSizeConstraints.x || tilePos.z <= (-4.5f) || tilePos.z >= _gymSizeConstraints.z - 4.5f);
    }

    bool CanPlace()
    {
        // Rebuilt on every check; CreateWalls and AddEntitiesFromRoom read the result.
        _doorConnectorsActive.Clear();

        // Get world pos from local points
        var tiles = _room.RoomData.Floors[0].Entities.Where(tuple => _settingsService.GetFloorTiles().Any(tile => tile.Name == tuple.Name) && tuple.Name != "DoorConnector")
            .SelectMany(tuple =>
            {
                var floor = _settingsService.GetFloorTiles().First(f => f.Name == tuple.Name);
                var roomItemPosition = WorldPosFromLocalPoint(tuple.Position);

                return floor.CollisionMatrix.GetWorldCollisionPoints(roomItemPosition);
            });

        foreach (Vector3 tilePos in tiles)
        {
            // Any single cell outside the gym or on existing floor rejects the whole room.
            if (IsTileOutOfBounds(tilePos))
                return false;

             if (_collisionService.IsFloorAt(tilePos))
                 return false;
        }

        // If there are no elements that are adjacent
        var adjacent = _roomAdjacency.Select(pos => transform.position + pos);

        // An empty ring, as when the room has no floor tiles, is accepted without a connection
        // test.
        if (adjacent.Count() == 0) return true;

        // Direct contact of any empty neighbour cell with existing floor is enough, and then no
        // connector is activated, so no corridor tile is added.
        bool doorConnected = adjacent.Any(pos => _collisionService.IsFloorAt(pos));
        // Can be placed if at least one door connector is at a valid position

        if (doorConnected) return true;

        bool anyConnected = false;

        // Otherwise each connector is tested in four directions; the first hit activates it and
        // breaks, so a connector is recorded at most once.
        foreach (var doorConnector in _doorConnectorsVisual)
        {
            foreach (var direction in _adjacentDirections)
            {
                var check = doorConnector.transform.position + direction;
                
                // If floor exists in that direction, set door connector active
                if (_collisionService.IsFloorAt(check))
                {
                    _doorConnectorsActive.Add(doorConnector);
                    doorConnector.SetActive(true);
                    anyConnected = true;
                    break;
                }
            }
        }
        
        // False when the room neither touches floor nor has a connector next to floor.
        return anyConnected;
    }

    void CleanUp()
    {
        // Makes repeat calls harmless once a placement has ended.
        if (_room == null)
            return;

        _wallService.ShowAllWalls();
        _confirmWidget.gameObject.SetActive(false);
        DestroyRoomVisualAndColliders();

        _gymNavMeshBuilderService.UpdateNavMesh(false);

        var customers = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>().Customers;
        foreach (var customer in customers)
            customer.ShowSpeechBubble(true);

        _timeController.Pause(false);

        _visualGOs.Clear();

        // Temporary collisions go before CreateWalls so walls are rebuilt only from the real gym
        // floor.
        _collisionService.RemoveTempCollisions();
        _wallService.CreateWalls();
        _room = null;
    }

    void DestroyRoomVisualAndColliders()
    {
        // Unity defers Destroy to the end of the frame, so these children still exist while new
        // ones are created right after.
        for (int i = CollidersContainer.childCount - 1; i >= 0; i--)
        {
            Transform child = CollidersContainer.GetChild(i);
            Destroy(child.gameObject);
        }

        for (int i = RoomVisualContainer.childCount - 1; i >= 0; i--)
        {
            Transform child = RoomVisualContainer.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    // Create everything necessary for a room folling
    // Collision, adjacency, position,...
    void CreateRoomCollidersAndVisual()
    {
        // Connector objects are also children of RoomVisualContainer; the list is cleared so no
        // stale references remain.
        _doorConnectorsVisual.ForEach(dc => Destroy(dc));
        _doorConnectorsVisual.Clear();
        DestroyRoomVisualAndColliders();
        CreateColliders();
        // The visuals and adjacency ring must be ready before CheckPlace, which reads
        // _doorConnectorsVisual, _visualGOs and _roomAdjacency.
        CreateRoomVisual();
        CreateAdjacencyMatrix();
        CheckPlace();
    }

    void CreateRoomVisual()
    {
        _visualGOs.Clear();
        var entityPrefabs = _settingsService.GetAllPhysicalGameEntities();
       
        RoomData roomData = _room.RoomData;
        RoomFloor firstFloor = roomData.Floors[0];

        foreach (var tuple in firstFloor.Entities)
        {
            PhysicalEntity physicalEntity = entityPrefabs.FirstOrDefault((e) => e.Name == tuple.Name);

            if (!physicalEntity)
            {
                Debug.LogError($"{tuple.Name} entity not found!");
                continue;
            }

            GameObject entity = Instantiate(physicalEntity.VisualPrefab, RoomVisualContainer);

            Vector3 rotatedPoint = RotateLocalPoint(tuple.Position);
            rotatedPoint.y = 0f;
            // The offset is added to the prefab's own local position, and y is dropped so the
            // prefab keeps its own height.
            entity.transform.localPosition += rotatedPoint;

            // Only equipment and decorations take the entity rotation; floor tiles turn with the
            // room only through their rotated offsets.
            if (physicalEntity is Equipment || physicalEntity is Decoration)
            {
                entity.transform.localRotation = _roomRotation * tuple.Rotation;
            }

            if (tuple.Name == "DoorConnector")
            {
                _doorConnectorsVisual.Add(entity);
                entity.SetActive(false);
            }
            else
            {
                _visualGOs.Add(entity);
            }
        }
    }

    void CreateWalls()
    {
        var floorTiles = _settingsService.GetFloorTiles();

        // Get floor tiles from RoomData
        var roomEntities = _room.RoomData.Floors[0].Entities;
        // Door connectors are excluded by name here and added below only when active.
        var filteredTiles = roomEntities.Where(tuple => floorTiles.Any(tile => tile.Name == tuple.Name) && tuple.Name != "DoorConnector");

        var tupleList =
            filteredTiles
              .Select(tuple =>
                {
                    var floor = floorTiles.FirstOrDefault(e => e.Name == tuple.Name);
                    var worldPos = WorldPosFromLocalPoint(tuple.Position);
                    return UniRx.Tuple.Create(worldPos, floor);
                })
              .ToList();

        // Create collisions for floor tiles

        tupleList.ForEach(tuple =>
        {
            Vector3 worldPos = tuple.Item1;
            Floor floor = tuple.Item2;
            floor.CollisionMatrix.GetWorldCollisionPoints(worldPos).ForEach(pos => _collisionService.AddTempFloorCollision(pos));
        });

        // Also create a temp collide if we have a door connector that is adjacent to a floor
        foreach (var doorConnector in _doorConnectorsActive)
        {
            var worldPos = doorConnector.transform.position;
            // The settings must contain a floor tile named DoorConnector, or First throws.
            var doorConnectorFloor = floorTiles.First(e => e.Name == "DoorConnector");
            tupleList.Add(UniRx.Tuple.Create(worldPos, doorConnectorFloor));
            floorTiles.First(f => f.Name == "DoorConnector").CollisionMatrix.GetWorldCollisionPoints(worldPos).ForEach(pos => _collisionService.AddTempFloorCollision(pos));
        }

        _wallService.CreateWalls(tupleList);
        // Walls are computed for the preview layout but then hidden again, as during the rest of
        // placement.
        _wallService.HideAllWalls();
    }

    void CreateAdjacencyMatrix()
    {
        _roomAdjacency.Clear();
        var floorTiles = _settingsService.GetFloorTiles();

        // Seperate the non-floor tile entites
        var roomEntities = _room.RoomData.Floors[0].Entities;
        var filteredTiles = roomEntities.Where(tuple => floorTiles.Any(tile => tile.Name == tuple.Name) && tuple.Name != "DoorConnector");

        // Get world pos from local points
        var tiles = filteredTiles.SelectMany(tuple =>
        {
            var floor = floorTiles.First(f => f.Name == tuple.Name);
            // Position.y becomes z, and rotation happens about the room origin without the
            // transform position, giving offsets.
            return floor.CollisionMatrix.GetWorldCollisionPoints(new Vector3(tuple.Position.x, 0, tuple.Position.y)).Select(v => _roomRotation * v);
        }).Distinct();

        // Enter room empty space around the room
        foreach (Vector3 pos in tiles)
        {
            for (int i = 0; i < 4; i++)
            {
                Vector3 check = pos + _adjacentDirections[i];

                // A neighbour counts as empty when no footprint point lies within about 0.32 of
                // it. With points (0,0,0) and (0.5,0,0), the right step from the first hits the
                // second and is skipped, while (-0.5,0,0) is added.
                if (!tiles.Any(v => (v - check).sqrMagnitude < 0.1f))
                    _roomAdjacency.Add(pos + _adjacentDirections[i]);
            }
        }
    }

    void AddEntitiesFromRoom()
    {
        var entityPrefabs = _settingsService.GetAllPhysicalGameEntities();
        var floorTiles = _settingsService.GetFloorTiles();
        RoomFloor firstFloor = _room.RoomData.Floors[0];

        foreach (var tuple in firstFloor.Entities)
        {
            Vector3 worldPos = WorldPosFromLocalPoint(tuple.Position);
            // Unlike CreateRoomVisual, which logs and skips unknown names, First here requires
            // every name to exist.
            PhysicalEntity physicalEntity = entityPrefabs.First((e) => e.Name == tuple.Name);

            Floor floor = physicalEntity as Floor;

            // Do not create door connector tiles
            if (floor != null && floor.FloorType == FloorType.DoorConnector)
                continue;

            Quaternion rotation = Quaternion.identity;
            if (physicalEntity is Equipment || physicalEntity is Decoration)
            {
                rotation = _roomRotation * tuple.Rotation;
            }

            _gym.CreateEntityInsideGymAt(physicalEntity, worldPos, rotation);
        }

        // Also add small corridor tiles for doors
        var smallCorridor = floorTiles.First(e => e.Name == "SmallCorridor");
        // Each active connector becomes a real SmallCorridor tile, flattened to y = 0, joining the
        // room to the existing floor.
        foreach (var doorConnector in _doorConnectorsActive)
        {
            var worldPos = doorConnector.transform.position;
            worldPos.y = 0f;

            _gym.CreateEntityInsideGymAt(smallCorridor, worldPos, Quaternion.identity);
        }
    }

    void TintVisual(Color color)
    {
        foreach (var v in _visualGOs)
        {
            var renderer = v.GetComponent<MeshRenderer>();
            if (renderer)
            {
                // Only a MeshRenderer on each instance's root is tinted; renderer.material gives
                // that renderer its own material copy.
                renderer.material.color = color;
            }
        }
    }
    Vector3 RotateLocalPoint(Vector2 point)
    {
        // Vector2 y maps to world z. One 90-degree turn sends (1, 2) to (2, 0, -1).
        Vector3 point3D = new Vector3(point.x, 0, point.y);

        return _roomRotation * point3D;
    }

    Vector3 WorldPosFromLocalPoint(Vector2 point)
    {
        Vector3 rotatedPoint = RotateLocalPoint(point);
        Vector3 roomItemPosition = transform.position + rotatedPoint;
        // Flattened to ground level whatever the placer's own height.
        roomItemPosition.y = 0f;

        return roomItemPosition;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        // Editor-only outline of the gym's maximum size, centred at half its x width.
        Gizmos.DrawWireCube(new Vector3(_gymSizeConstraints.x/2f, 0f, 0f), _gymSizeConstraints);
    }
}

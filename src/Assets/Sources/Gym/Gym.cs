using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cloud;
using UniRx;
#if UNITY_EDITOR
using UnityEditor;
#endif //UNITY_EDITOR

#pragma warning disable CS0618
public class Gym : IGymService
{
    private CollisionService _collisionService;
    private ISettingsService _settingsService;

    private SizeBounds _gymBounds;

    private List<GameObject> _allFloor;
    private ReactiveCollection<GameObject> _allEntities;
    private Transform[] _floors;
    private Transform[] _equipmentFloors;
    private Transform[] _decorationsFloors;

    private ReceptionDeskView _reception;
    private MasseuseBedView _masseuseBed;
    private BarView _baristaBar;
    private BucketView _janitorBucket;

    public ReactiveCollection<GameObject> AllEntities
    {
        get { return _allEntities; }
    }

    public IEnumerable<GymEquipmentView> AllEquipmentViews
    {
        get
        {
            return _allEntities
           .Select(go => go.GetComponent<GymEquipmentView>())
           .Where(e => e != null);
        }
    }

    public IEnumerable<FurnitureView> AllFurnitureViews
    {
        get
        {
            return _allEntities
           .Select(go => go.GetComponent<FurnitureView>())
           .Where(e => e != null);
        }
    }

    public IEnumerable<DecorationView> AllDecorations
    {
        get
        {
            return _allEntities
           .Select(go => go.GetComponent<DecorationView>())
           .Where(v => v != null);
        }
    }

    public IEnumerable<EntityView> AllFloors
    {
        get
        {
            return _allFloor.Select(go => go.GetComponent<EntityView>());
        }
    }

    public ReceptionDeskView Reception
    {
        get
        {
            if (_reception == null)
                _reception = _allEntities
                    .Select(g => g.GetComponent<EntityView>())
                    .Where(e => e.Entity.Name == "Reception")
                    .First().VisualGameObject.GetComponent<ReceptionDeskView>();
            return _reception;
        }
    }

    public MasseuseBedView MasseuseBed
    {
        get
        {
            if (_masseuseBed == null)
                _masseuseBed = _allEntities
                    .Select(g => g.GetComponent<EntityView>())
                    .Where(e => e.Entity.Name == "MasseuseBed")
                    .First().VisualGameObject.GetComponent<MasseuseBedView>();
            return _masseuseBed;
        }
    }

    public BarView BaristaBar
    {
        get
        {
            if (_baristaBar == null)
                _baristaBar = _allEntities
                    .Select(g => g.GetComponent<EntityView>())
                    .Where(e => e.Entity.Name == "BaristaDesk")
                    .First().VisualGameObject.GetComponent<BarView>();
            return _baristaBar;
        }
    }

    public BucketView JanitorBucket
    {
        get
        {
            if (_janitorBucket == null)
                _janitorBucket = _allEntities
                    .Select(g => g.GetComponent<EntityView>())
                    .Where(e => e.Entity.Name == "JanitorBucket")
                    .First().VisualGameObject.GetComponent<BucketView>();
            return _janitorBucket;
        }
    }

    public GameObject EntranceDoor
    {
        get
        {
            return _allFloor.First(e => e.GetComponent<EntityView>().Entity.Name == "EntranceDoor");
        }
    }

    public Transform SpawnPoint
    {
        get
        {
            return EntranceDoor.transform.xFindChild("SpawnPoint");
        }
    }

    public ReactiveProperty<bool> IsFirstCoinsCollectEnabled { get; private set; }

    public SizeBounds GymBounds
    {
        get { return _gymBounds; }
    }

    public void Init()
    {
        _collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
        _settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();

        _floors = InitFloorStructure("GymLayout");
        _equipmentFloors = InitFloorStructure("Equipment");
        _decorationsFloors = InitFloorStructure("Decorations");

        _allEntities = new ReactiveCollection<GameObject>();
        _allFloor = new List<GameObject>();
        IsFirstCoinsCollectEnabled = new ReactiveProperty<bool>(false);

        PlayerCloudData data = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData();
        if (data.SaveGame.LayoutData != null)
        {
            RoomData room = new RoomData(1);
            room.Floors[0] = data.SaveGame.LayoutData;
            CreatePhysicalRoom(room);
        }
    }

    public void RemoveEntity(GameObject entityGo)
    {
        _allEntities.Remove(entityGo);
    }

    public float SquareDistanceBetween(Transform t1, Transform t2)
    {
        return (t1.position - t2.position).sqrMagnitude;
    }

    public RoomData GenRoomData()
    {
        FloorService floorService = Singleton<ServiceLocator>.Instance.GetService<FloorService>();

        RoomData data = new RoomData(1);

        foreach (GameObject entityGo in _allFloor.Concat(_allEntities))
        {
            Vector3 position = entityGo.transform.position;
            Quaternion rotation = entityGo.transform.localRotation;
            Vector2 planePos = new Vector2(position.x, position.z);

            int floor = floorService.GetFloor(entityGo);
            EntityView entityView = entityGo.GetComponent<EntityView>();

            RoomFloor roomFloor = data.Floors[floor];
            roomFloor.Entities.Add(new PositionEntityTuple(planePos, rotation, entityView.Entity.Name));

            GymEquipmentView eq = entityGo.GetComponent<GymEquipmentView>();
            if (eq != null)
            {
                roomFloor.CoinsToCollect.Add(new ToCollect(planePos, eq.CoinsToCollect.Value));
            }

            DecorationView dec = entityGo.GetComponent<DecorationView>();
            if (dec != null)
            {
                roomFloor.CrownsToCollect.Add(new ToCollect(planePos, dec.CrownsToCollect.Value));
            }

        }

        return data;
    }

    private GameObject CreateEntityAt(PhysicalEntity template, Vector3 pos, Quaternion rotation, Transform parent)
    {
        GameObject go = UnityEngine.Object.Instantiate(template.Prefab, parent);
        go.transform.localPosition = pos;
        go.transform.localRotation = rotation;
        EntityView entityView = go.GetComponent<EntityView>();
        entityView.InstantiateVisualPrefab(template);
        return go;
    }

    private void CreatePhysicalRoom(RoomData room)
    {
        var nameToEntityMap = _settingsService.GetAllPhysicalGameEntities().ToDictionary(e => e.Name);

        for (int floorIndex = 0; floorIndex < room.Floors.Count; floorIndex++)
        {
            RoomFloor roomFloor = room.Floors[floorIndex];

            foreach (var entityData in roomFloor.Entities)
            {
                float elevation = (floorIndex == 0 ? 0 : 3f);
                Vector3 position = new Vector3(entityData.Position.x, elevation, entityData.Position.y);
                Quaternion rotation = entityData.Rotation;

                string name = entityData.Name;

                if (!nameToEntityMap.ContainsKey(name))
                {
                    Debug.LogError($"Entity with name {name} missing!");
                    continue;
                }

                PhysicalEntity physicalEntity = nameToEntityMap[name];
                GameObject physicalEntityGo = CreateEntityInsideGymAt(physicalEntity, position, rotation);

                if (physicalEntity is GymEquipment)
                {
                    ToCollect toCollect = roomFloor.CoinsToCollect.FirstOrDefault(d =>
                        (d.Position - entityData.Position).sqrMagnitude < 0.01f);

                    if (toCollect != null)
                    {
                        GymEquipmentView gymEquipment = physicalEntityGo.GetComponent<GymEquipmentView>();
                        gymEquipment.CoinsToCollect.Value += toCollect.Amount;
                    }
                }

                if (physicalEntity is Decoration)
                {
                    ToCollect toCollect = roomFloor.CrownsToCollect.FirstOrDefault(d =>
                        (d.Position - entityData.Position).sqrMagnitude < 0.01f);

                    if (toCollect != null)
                    {
                        DecorationView decoration = physicalEntityGo.GetComponent<DecorationView>();
                        decoration.CrownsToCollect.Value += toCollect.Amount;
                    }
                }
            }
        }
    }

    private Transform[] InitFloorStructure(string baseObjName)
    {
        GameObject baseObj = GameObject.Find(baseObjName);

        if (baseObj == null)
        {
            baseObj = new GameObject {name = baseObjName};
            baseObj.transform.position = Vector3.zero;
        }

        Transform[] transforms = new Transform[1];

        for (int i = 0; i < transforms.Length; i++)
        {
            string floorPath = "Floor" + (i + 1);
            GameObject floor = GameObject.Find($"/{baseObjName}/{floorPath}");

            if (floor == null)
            {
                floor = new GameObject();
                Transform floorTransform = floor.transform;
                floorTransform.name = floorPath;
                floorTransform.SetParent(baseObj.transform, true);
                floorTransform.localPosition = Vector3.zero;
            }

            transforms[i] = floor.transform;
        }
        return transforms;
    }

    /// <summary> Updates gym bounds based on passed point </summary>
    private void UpdateBounds(Vector2 pos)
    {
        if (pos.x < _gymBounds.Xbound.x)
        {
            _gymBounds.Xbound.x = pos.x - CollisionMatrix.HALF_STEP;
        }

        if (pos.x > _gymBounds.Xbound.y)
        {
            _gymBounds.Xbound.y = pos.x + CollisionMatrix.HALF_STEP;
        }

        if (pos.y < _gymBounds.Zbound.x)
        {
            _gymBounds.Zbound.x = pos.y - CollisionMatrix.HALF_STEP;
        }

        if (pos.y > _gymBounds.Zbound.y)
        {
            _gymBounds.Zbound.y = pos.y + CollisionMatrix.HALF_STEP;
        }
    }

    private static bool HasCoins(int coins)
    {
        return coins > 0;
    }

    private void OnHasCoinsChanged(bool hasCoins)
    {
        if (hasCoins)
        {
            IsFirstCoinsCollectEnabled.Value = true;
        }
    }

    public GameObject CreateEntityInsideGymAt(PhysicalEntity entity, Vector3 position, Quaternion rotation)
    {
        Transform parent = entity is Floor ? _floors[0] : entity is Decoration ? _decorationsFloors[0] : _equipmentFloors[0];
        GameObject go = CreateEntityAt(entity, position, rotation, parent);

        if (entity is Floor)
            _allFloor.Add(go);
        else
            _allEntities.Add(go);

        _collisionService.AddEntity(go.GetComponent<EntityView>(), entity.CollisionMatrix.RotateCollisionMatrix(rotation));
        UpdateBounds(new Vector2(position.x, position.z));

        GymEquipmentView equipment = go.GetComponent<GymEquipmentView>();
        if (equipment != null)
            equipment.CoinsToCollect.Select(HasCoins).Subscribe(OnHasCoinsChanged);

        return go;
    }
}
#pragma warning restore CS0618

/*
 * Central gym registry. It holds a reactive list of all entity objects and typed views of
 * equipment, furniture, decorations and floors. It also exposes the reception, masseuse bed, bar
 * and bucket views, the entrance, the spawn point and the gym bounds. It creates entities inside
 * the gym at a position and rotation, removes them, and measures the squared distance between
 * transforms.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public interface IGymService : IService, IInitializable
{
    ReactiveCollection<GameObject> AllEntities { get; }
    IEnumerable<GymEquipmentView> AllEquipmentViews { get; }
    IEnumerable<FurnitureView> AllFurnitureViews { get; }
    IEnumerable<DecorationView> AllDecorations { get; }
    IEnumerable<EntityView> AllFloors { get; }
    ReceptionDeskView Reception { get; }
    MasseuseBedView MasseuseBed { get; }
    BarView BaristaBar { get; }
    BucketView JanitorBucket { get; }
    GameObject EntranceDoor { get; }
    Transform SpawnPoint { get; }
    ReactiveProperty<bool> IsFirstCoinsCollectEnabled { get; }
    SizeBounds GymBounds { get; }
    GameObject CreateEntityInsideGymAt(PhysicalEntity entity, Vector3 position, Quaternion rotation);
    void RemoveEntity(GameObject entityGo);
    float SquareDistanceBetween(Transform t1, Transform t2);
}

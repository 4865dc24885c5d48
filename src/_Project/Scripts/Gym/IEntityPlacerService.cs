/*
 * Places physical entities, with reactive open state and position, flags that turn off delete or
 * cancel, and a forced cancel.
 */
using UniRx;
using UnityEngine;

public interface IEntityPlacerService : IService
{
    ReactiveProperty<bool> IsOpened { get; set; }
    ReactiveProperty<Vector3> CurrentPosition { get; }
    bool DisableDeleteOnMovedObject { get; set; }
    bool DisableCancelOnPurchasedObject { get; set; }
    void PlaceEntity(PhysicalEntity entity, EntityView existingView, bool cannotBeDeleted);
    void ForceCancelPlacement();
}

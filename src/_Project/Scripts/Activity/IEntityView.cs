/*
 * Contracts for a view of a physical entity in the scene and for views that can be collected.
 */
using UnityEngine;

public interface IEntityView
{
    PhysicalEntity Entity { get; }
    Vector3 Position { get; }
    Quaternion Rotation { get; }
    IUsableEntityView UsableEntityView { get; }
    GameObject gameObject { get; }
}

public interface ICollectableView
{
    void Collect();
}

/*
 * Adds a settable position and rotation, plus its Transform, to an AI entity.
 */
using UnityEngine;

namespace AI {
    public interface IPhysical : IEntity
    {
        Vector3 Position { get; set; }
        Quaternion Rotation { get; set; }
        Transform Transform { get; }
    }
}

/*
 * Entity contract exposing a read-only target Transform for positioning.
 */
using GymWorld;
using UnityEngine;

namespace AI
{
    public interface ITargetPosition : IEntity
    {
        Transform Target { get; }
    }
}

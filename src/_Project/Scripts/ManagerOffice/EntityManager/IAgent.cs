/*
 * Navigation entity contract: setting a destination returns a bool, and the stopped, path and
 * enabled state can be read, with stopped and enabled also settable.
 */
using UnityEngine;

namespace AI
{
    public interface IAgent : IEntity
    {
        bool SetDestination(Vector3 target);
        bool IsStopped { get; set; }
        bool HasPath { get; }
        bool EnabledAgent { get; set; }
    }
}

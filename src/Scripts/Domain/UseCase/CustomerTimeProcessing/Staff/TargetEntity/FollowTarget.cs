/*
 * Target entity holding a settable transform instead of a gym-service lookup.
 */
using UnityEngine;

namespace AI
{
    public class FollowTarget : IEntity, ITargetPosition
    {
        public Transform Target { get; set; }
    }
}

/*
 * Moves a physical body toward the last set destination in straight horizontal steps each time
 * PassTime is called, standing in for a navigation agent.
 */
using UnityEngine;
using UnityEngine.AI;


namespace AI
{
    public class OfflineAgent : IAgent, IOfflineEntity
    {
        private const float SPEED = 3;

        private IPhysical _physical;

        private Vector3? _finalDestination;


        public OfflineAgent(IPhysical physical)
        {
            _physical = physical;
        }


        public bool IsStopped { get; set; }

        public float Velocity => 2f;
        public bool HasPath => true;
        public bool EnabledAgent { get; set; }


        public void PassTime(float seconds)
        {
            if (!_finalDestination.HasValue || IsStopped)
                return;

            var delta = _finalDestination.Value - _physical.Position;
            delta.y = 0;
            var travel = delta.normalized * SPEED * seconds;

            // Clamps the step so it lands on the target instead of overshooting, e.g. 0.5 s at
            // speed 3 gives 1.5, but a 1.0 gap leaves 1.0.
            if (travel.sqrMagnitude > delta.sqrMagnitude)
                travel = delta;

            _physical.Position += travel;
        }


        /// <summary>
        /// Only stores the target for PassTime and always reports success.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            _finalDestination = target;
            return true;
        }
    }
}

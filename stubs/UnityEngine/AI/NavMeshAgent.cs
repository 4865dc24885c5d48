// Stand-in for UnityEngine.AI's NavMeshAgent (Unity is not available here): walks in a straight line to its destination each frame.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> Agents = new List<NavMeshAgent>();

        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_StoppingDistance;
        [SerializeField] private bool m_UpdateRotation = true;
        private Vector3 _destination;

        static NavMeshAgent()
        {
            Engine.Updated += MoveAll;
        }

        public NavMeshAgent()
        {
            Agents.Add(this);
        }

        public float speed { get => m_Speed; set => m_Speed = value; }

        public float stoppingDistance { get => m_StoppingDistance; set => m_StoppingDistance = value; }

        // Whether the agent turns to face the way it walks.
        public bool updateRotation { get => m_UpdateRotation; set => m_UpdateRotation = value; }

        // A path is kept from SetDestination until the agent reaches its end (or ResetPath / Warp); a stopped agent keeps it.
        public bool hasPath { get; private set; }

        // Paths are straight lines, computed at once.
        public bool pathPending => false;

        public bool isStopped { get; set; }

        public Vector3 velocity { get; private set; }

        public bool isOnNavMesh => true;

        // The end of the current path, or the agent's position when it has none.
        public Vector3 destination
        {
            get => hasPath ? _destination : transform.position;
            set => SetDestination(value);
        }

        // The distance left along the path (0 without a path).
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            transform.position = newPosition;
            return true;
        }

        private static void MoveAll()
        {
            Agents.RemoveAll(a => a.destroyed);
            foreach (NavMeshAgent agent in Agents.ToArray())
                if (agent.gameObject != null && agent.gameObject.InScene && agent.isActiveAndEnabled) agent.Move(Time.deltaTime);
        }

        private void Move(float dt)
        {
            if (!hasPath || isStopped || dt <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 position = transform.position;
            Vector3 toEnd = _destination - position;
            float distance = toEnd.magnitude;
            if (distance <= m_StoppingDistance)
            {
                velocity = Vector3.zero;
                if (distance < 1e-4f) hasPath = false;
                return;
            }
            float step = m_Speed * dt;
            Vector3 direction = toEnd / distance;
            if (step >= distance - m_StoppingDistance)
            {
                step = distance - m_StoppingDistance;
                if (m_StoppingDistance <= 0f) hasPath = false;
            }
            transform.position = position + direction * step;
            velocity = direction * (step / dt);
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (m_UpdateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}

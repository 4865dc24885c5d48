/*
 * Steps behaviour coroutines by simulated time instead of MEC frames, so a regular customer's
 * pending activity can be caught up in one call. The constructor replaces the container's IAgent
 * and IAnimatorEntity with OfflineAgent and OfflineAnimator, and Dispose restores the originals;
 * RunnerService wraps the runner in a using block. ExecuteUntil feeds Tick in one-second chunks,
 * and each Tick steps one coroutine and passes the time to the offline entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace AI
{
    public class OfflineRunner : IRunner<int>, IDisposable
    {
        private static int _lastHandle = -1;

        /// <summary>
        /// Seconds to hold off stepping. The initial -1 lets the first Tick step immediately.
        /// </summary>
        private float _wait = -1f;

        private Dictionary<int, IEnumerator<float>> _coroutines = new Dictionary<int, IEnumerator<float>>();

        private List<IOfflineEntity> _offlineEntities = new List<IOfflineEntity>();
        private List<IEntity> _realEntities = new List<IEntity>();

        public EntityContainer Container { get; private set; }
        public object Owner { get; private set; }
        public float DeltaTime { get; private set; }


        public OfflineRunner(object owner, EntityContainer container)
        {
            Owner = owner;
            Container = container;

            var agent = container.GetEntity<IAgent>();
            _realEntities.Add(agent);
            container.RemoveEntity(agent);
            var offlineAgent = new OfflineAgent(container.GetEntity<IPhysical>());
            container.AddEntity(offlineAgent);
            _offlineEntities.Add(offlineAgent);

            var animator = container.GetEntity<IAnimatorEntity>();
            _realEntities.Add(animator);
            container.RemoveEntity(animator);
            var offlineAnimator = new OfflineAnimator();
            container.AddEntity(offlineAnimator);
            _offlineEntities.Add(offlineAnimator);
        }


        public void Dispose()
        {
            IOfflineEntity entity = null;
            do
            {
                entity = Container.GetEntity<IOfflineEntity>();
                Container.RemoveEntity(entity);
            } while (entity != null);

            foreach (var realEntity in _realEntities)
            {
                Container.AddEntity(realEntity);
            }
        }


        public int Run(IEnumerator<float> coroutine)
        {
            var handle = ++_lastHandle;
            _coroutines.Add(handle, coroutine);
            return handle;
        }


        /// <summary>
        /// Returns 0, which Tick treats as no delay; nested waiting comes from handle order
        /// instead.
        /// </summary>
        public float WaitFor(int handle)
        {
            return 0;
        }


        public void Tick(float deltaTime)
        {
            DeltaTime = deltaTime;
            _wait -= deltaTime;

            if (_wait <= 0)
            {
                // Only the newest live coroutine is stepped. A child started by Run gets a higher
                // handle than its parent, so the parent resumes only after the child finishes and
                // is removed, in that same tick.
                var handles = _coroutines.Keys.ToArray();
                for (int i = handles.Length - 1; i >= 0; i--)
                {
                    int handle = handles[i];
                    var coroutine = _coroutines[handle];

                    if (!coroutine.MoveNext())
                    {
                        _coroutines.Remove(handle);
                        continue;
                    }

                    // A positive value is read as an MEC timestamp, so yielding WaitForSeconds(1f)
                    // pauses stepping for about one second of ticks.
                    var waitUntil = coroutine.Current;
                    if (waitUntil > 0)
                    {
                        _wait = waitUntil - MEC.Timing.LocalTime;
                    }

                    break;
                }
            }

            for (int i = 0; i < _offlineEntities.Count; i++)
            {
                _offlineEntities[i].PassTime(DeltaTime);
            }
        }


        /// <summary>
        /// Returns true as soon as the handle is gone and leaves the unspent time in seconds. For
        /// example, 2.5 seconds ticks 1, 1 and 0.5, and finishing after the first chunk leaves 1.5.
        /// </summary>
        public bool ExecuteUntil(int handle, ref double seconds)
        {
            while (seconds > 0)
            {
                float chunk = 1f;
                if (chunk > (float)seconds)
                    chunk = (float)seconds;
                seconds -= chunk;
                Tick(chunk);

                if (!_coroutines.ContainsKey(handle))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

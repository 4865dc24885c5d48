/*
 * Runs an owner's MEC coroutines under one tag so Kill stops them all together, and gives them the
 * entity container and scaled-time delta.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;


namespace AI
{
    public class Runner : IRunner<CoroutineHandle>
    {
        public EntityContainer Container { get; private set; }
        public object Owner { get; private set; }
        public float DeltaTime => _timeProvider.deltaTime;


        ITimeProvider _timeProvider;
        string _tag;


        public Runner(object owner, EntityContainer container, string tag)
        {
            Owner = owner;
            Container = container;

            _tag = tag;
            // Looked up once when built, so the service locator must already offer a time service.
            _timeProvider =
                Singleton<ServiceLocator>.Instance.GetService<ITimeService>().GetTimeProvider(TimeGroup.Scaled);
        }


        public CoroutineHandle Run(IEnumerator<float> coroutine)
        {
            return Timing.RunCoroutine(coroutine, _tag);
        }


        public float WaitFor(CoroutineHandle handle)
        {
            // Yield this value inside a coroutine to pause until the handle finishes.
            return Timing.WaitUntilDone(handle);
        }


        public void Kill()
        {
            Timing.KillCoroutines(_tag);
        }
    }
}

/*
 * Runs float-yielding coroutines for an owner and container, returning handles of type T that
 * WaitFor accepts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
    public interface IRunner<T>
    {
        object Owner { get; }
        EntityContainer Container { get; }
        float DeltaTime { get; }
        T Run(IEnumerator<float> coroutine);
        float WaitFor(T handle);
    }
}

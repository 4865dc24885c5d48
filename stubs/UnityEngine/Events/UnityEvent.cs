// Stand-in for UnityEngine.Events' UnityAction and UnityEvent (Unity is not available here): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // Listeners added from code are not serialized, so a copy made by Instantiate starts with none (as in Unity).
    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] private List<TAction> _listeners;

        private List<TAction> Listeners => _listeners ?? (_listeners = new List<TAction>());

        public void AddListener(TAction call) => Listeners.Add(call);

        public void RemoveListener(TAction call) => Listeners.Remove(call);

        public void RemoveAllListeners() => Listeners.Clear();

        // A snapshot, so that listeners may add or remove listeners while the event runs.
        protected TAction[] Current => Listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (UnityAction call in Current) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Current) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in Current) call(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (UnityAction<T0, T1, T2> call in Current) call(arg0, arg1, arg2);
        }
    }
}

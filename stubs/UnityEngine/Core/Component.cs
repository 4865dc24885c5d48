// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and coroutine types (Unity is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string t) => gameObject.tag == t;

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        internal void SetEnabledSilently(bool value) => _enabled = value;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject.InScene && gameObject.activeInHierarchy && mb.awoken)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        /// <summary>
        /// On a GameObject that is inactive in its hierarchy, the first MoveNext marks the
        /// coroutine done before any of its code runs, and nothing is logged; Unity instead logs an
        /// error and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine, this);
            coroutines.Add(c);
            c.MoveNext();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
                if (c.Routine == routine) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSecondsRealtime(float seconds) { _until = Time.unscaledTime + seconds; }
        public override bool keepWaiting => Time.unscaledTime < _until;
    }

    /// <summary>
    /// The coroutine runner has no special case for this, so yielding it resumes the coroutine in
    /// the next frame's pass after Update, not at the end of the current frame as in Unity.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    // A Unity coroutine: resumed once a frame after Update, waiting on what it yielded.
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour _owner;
        private float _resumeAt;
        private Coroutine _waitFor;
        internal bool done;
        internal IEnumerator Routine { get; }

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            Routine = routine;
            _owner = owner;
            _stack.Push(routine);
        }

        internal void MoveNext()
        {
            if (done) return;
            if (!_owner || !_owner.gameObject.activeInHierarchy) { done = true; return; }
            if (Time.time < _resumeAt || (_waitFor != null && !_waitFor.done)) return;
            _waitFor = null;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); done = true; return; }
                if (!more) { _stack.Pop(); continue; }
                object current = top.Current;
                if (current is WaitForSeconds w) _resumeAt = Time.time + w.seconds;
                else if (current is Coroutine other) _waitFor = other;
                else if (current is IEnumerator nested) { _stack.Push(nested); continue; }
                return;
            }
            done = true;
        }
    }
}

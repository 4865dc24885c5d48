// Stand-in for More Effective Coroutines' Timing (MEC is not available here): IEnumerator<float> coroutines run in the engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int Id;

        internal CoroutineHandle(int id)
        {
            Id = id;
        }

        public bool Equals(CoroutineHandle other) => Id == other.Id;

        public override bool Equals(object other) => other is CoroutineHandle h && Equals(h);

        public override int GetHashCode() => Id;

        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) => a.Id == b.Id;

        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) => a.Id != b.Id;
    }

    // A coroutine yields the local time at which it wants to go on (WaitForSeconds gives LocalTime + s); a time already
    // reached (WaitForOneFrame is -infinity) means the next frame. It runs up to its first yield when started, then at most
    // once a frame in Engine.Updated, on scaled time. An exception is reported to the engine and ends that coroutine.
    public static class Timing
    {
        private sealed class Routine
        {
            public int Id;
            public IEnumerator<float> Enumerator;
            public string Tag;
            public float ResumeAt = float.NegativeInfinity;
            public Func<bool> WaitWhile;
            public int SteppedFrame = -1;
            public bool Done;
        }

        private static readonly List<Routine> Routines = new List<Routine>();
        private static Routine _current;
        private static int _nextId;

        public const float WaitForOneFrame = float.NegativeInfinity;

        static Timing()
        {
            Engine.Updated += RunFrame;
        }

        public static float LocalTime => Time.time;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, null);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (coroutine == null) return new CoroutineHandle();
            var routine = new Routine { Id = ++_nextId, Enumerator = coroutine, Tag = tag };
            Routines.Add(routine);
            Step(routine);
            return new CoroutineHandle(routine.Id);
        }

        public static float WaitForSeconds(float waitTime) => LocalTime + waitTime;

        // Yielded from a coroutine: it goes on once the other coroutine has ended (or been killed).
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            Routine other = Routines.FirstOrDefault(r => r.Id == otherCoroutine.Id && !r.Done);
            return Wait(other == null ? null : (Func<bool>)(() => !other.Done));
        }

        public static float WaitUntilDone(IEnumerator<float> newCoroutine) => WaitUntilDone(RunCoroutine(newCoroutine));

        // Not in MEC itself; the game yields it on a UniRx subscription: it goes on once that subscription has ended
        // (the source completed or failed, or it was disposed).
        public static float WaitUntilDone(IDisposable subscription)
        {
            var cancelable = subscription as ICancelable;
            return Wait(cancelable == null ? null : (Func<bool>)(() => !cancelable.IsDisposed));
        }

        public static int KillCoroutines(CoroutineHandle handle) => Kill(Routines.Where(r => r.Id == handle.Id && !r.Done).ToList());

        public static int KillCoroutines(string tag) => Kill(Routines.Where(r => r.Tag == tag && !r.Done).ToList());

        // Forgets every coroutine (a new game world, e.g. after Engine.Reset).
        internal static void Reset()
        {
            foreach (Routine r in Routines) r.Done = true;
            Routines.Clear();
        }

        private static float Wait(Func<bool> waitWhile)
        {
            if (_current == null || waitWhile == null || !waitWhile()) return 0f;
            _current.WaitWhile = waitWhile;
            return float.NaN;
        }

        private static int Kill(List<Routine> routines)
        {
            foreach (Routine r in routines)
            {
                r.Done = true;
                Routines.Remove(r);
            }
            return routines.Count;
        }

        private static void Step(Routine routine)
        {
            Routine outer = _current;
            _current = routine;
            routine.SteppedFrame = Time.frameCount;
            routine.WaitWhile = null;
            try
            {
                if (!routine.Enumerator.MoveNext()) routine.Done = true;
                else if (!float.IsNaN(routine.Enumerator.Current)) routine.ResumeAt = routine.Enumerator.Current;
            }
            catch (Exception e)
            {
                routine.Done = true;
                Engine.Report(e);
            }
            finally
            {
                _current = outer;
                if (routine.Done) Routines.Remove(routine);
            }
        }

        private static void RunFrame()
        {
            foreach (Routine routine in Routines.ToList())
            {
                if (routine.Done || routine.SteppedFrame == Time.frameCount) continue;
                if (routine.WaitWhile != null)
                {
                    if (routine.WaitWhile()) continue;
                }
                else if (routine.ResumeAt > LocalTime) continue;
                Step(routine);
            }
        }
    }
}

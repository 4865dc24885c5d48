// Stand-in for DOTween's tweens (DOTween is not available here): Tween, Tweener, Sequence, their settings and controls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five of DOTween's eases exist here, and a tween set to any value outside these is eased
    /// as OutQuad by Easing.Evaluate.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutExpo,
        InBack,
        OutBack,
    }

    // A tween plays from its creation on, in the engine's frames (scaled time, or unscaled after SetUpdate(true)),
    // and is killed once complete. Position is the time into the current loop.
    public abstract class Tween
    {
        internal bool IndependentUpdate;
        internal bool SpeedBased;
        internal Ease EaseType = Ease.OutQuad;
        internal int Loops = 1;
        internal TweenCallback OnCompleteCallback;
        internal UnityEngine.Object Target;
        internal bool Active = true;
        internal bool Playing = true;
        internal bool InSequence;
        private bool _started;
        private float _position;
        private int _loopsDone;

        internal abstract float Duration { get; }

        // Reads the start values (when the tween first gets time).
        internal virtual void Startup()
        {
        }

        internal abstract void Apply(float position);

        // A new loop begins.
        internal virtual void Rewind()
        {
        }

        internal void EnsureStarted()
        {
            if (_started) return;
            _started = true;
            Startup();
        }

        internal void Advance(float deltaTime)
        {
            EnsureStarted();
            _position += deltaTime;
            float duration = Duration;
            while (_position >= duration)
            {
                Apply(duration);
                _loopsDone++;
                if (Loops >= 0 && _loopsDone >= Loops)
                {
                    Finish();
                    return;
                }
                if (duration <= 0f)
                {
                    _position = 0f;
                    return;
                }
                _position -= duration;
                Rewind();
            }
            Apply(_position);
        }

        // Jumps to the end and completes.
        internal void Complete()
        {
            if (!Active) return;
            EnsureStarted();
            Apply(Duration);
            Finish();
        }

        private void Finish()
        {
            Playing = false;
            Active = false;
            OnCompleteCallback?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of one value between what the getter reads at start and the end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _end;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, float> _distance;
        private readonly float _durationOrSpeed;
        private float _duration;
        private T _start;

        public ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _durationOrSpeed = duration;
            _duration = duration;
            _lerp = lerp;
            _distance = distance;
        }

        internal override float Duration => _duration;

        // Speed-based: the duration given was a speed in units per second.
        internal override void Startup()
        {
            _start = _getter();
            if (SpeedBased) _duration = _durationOrSpeed > 0f ? _distance(_start, _end) / _durationOrSpeed : 0f;
        }

        internal override void Apply(float position)
        {
            float t = _duration <= 0f ? 1f : Easing.Evaluate(EaseType, Math.Min(position / _duration, 1f));
            _setter(_lerp(_start, _end, t));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private float _end;

        internal override float Duration => _end;

        internal void Add(float at, Tween tween, TweenCallback callback, float length)
        {
            if (tween != null) tween.InSequence = true;
            _entries.Add(new Entry { At = at, Tween = tween, Callback = callback });
            _end = Math.Max(_end, at + length);
        }

        internal float End => _end;

        internal void Extend(float length) => _end += length;

        // Nested tweens read their start values when the sequence reaches them; callbacks fire once per loop.
        internal override void Apply(float position)
        {
            // The sequence's own EaseType is never read, so SetEase on a Sequence has no effect in
            // this stub, unlike DOTween, where it eases the whole sequence timeline; each nested
            // tween still uses its own ease.
            foreach (Entry entry in _entries)
            {
                if (entry.Done || position < entry.At) continue;
                if (entry.Callback != null)
                {
                    entry.Done = true;
                    entry.Callback();
                    continue;
                }
                float local = position - entry.At;
                entry.Tween.EnsureStarted();
                entry.Tween.Apply(Math.Min(local, entry.Tween.Duration));
                if (local < entry.Tween.Duration) continue;
                entry.Done = true;
                entry.Tween.OnCompleteCallback?.Invoke();
            }
        }

        internal override void Rewind()
        {
            foreach (Entry entry in _entries) entry.Done = false;
        }
    }

    internal static class Easing
    {
        private const float Overshoot = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                default:
                    return t * (2f - t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        // true: the tween runs on unscaled time (it goes on while Time.timeScale is 0).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.IndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.SpeedBased = isSpeedBased;
            return t;
        }

        // -1 loops forever (each loop restarts from the beginning).
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.Loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.End, t, null, t.Duration);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Extend(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.End, null, callback, 0f);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.Active) t.Playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.Playing = false;
            return t;
        }

        // complete: jump to the end first (OnComplete is called).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete) t.Complete();
            t.Active = false;
            t.Playing = false;
        }

        public static bool IsActive(this Tween t) => t.Active;

        public static bool IsPlaying(this Tween t) => t.Active && t.Playing;
    }
}

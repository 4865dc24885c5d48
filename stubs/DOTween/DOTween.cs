// Stand-in for DOTween's DOTween class and shortcuts (DOTween is not available here): tweens advance in the engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    namespace Core
    {
        public delegate T DOGetter<out T>();

        public delegate void DOSetter<in T>(T value);
    }

    public static class DOTween
    {
        private static readonly List<Tween> Tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Updated += RunFrame;
        }

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
            => TweenFloat(() => getter(), v => setter(v), endValue, duration, false, null);

        // A tween of a value only the setter sees, from startValue to endValue.
        public static Tweener To(Core.DOSetter<float> setter, float startValue, float endValue, float duration)
            => TweenFloat(() => startValue, v => setter(v), endValue, duration, false, null);

        public static Sequence Sequence() => Register(new Sequence(), null);

        // Forgets every tween (a new game world, e.g. after Engine.Reset).
        internal static void Reset()
        {
            foreach (Tween t in Tweens) t.Kill();
            Tweens.Clear();
        }

        internal static Tweener TweenFloat(Func<float> getter, Action<float> setter, float end, float duration, bool snapping, UnityEngine.Object target)
            => Register(new ValueTweener<float>(getter, setter, end, duration,
                (a, b, t) => Snap(a + (b - a) * t, snapping), (a, b) => Math.Abs(b - a)), target);

        internal static Tweener TweenVector3(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping, UnityEngine.Object target)
            => Register(new ValueTweener<Vector3>(getter, setter, end, duration,
                (a, b, t) => new Vector3(Snap(a.x + (b.x - a.x) * t, snapping), Snap(a.y + (b.y - a.y) * t, snapping), Snap(a.z + (b.z - a.z) * t, snapping)),
                (a, b) => Vector3.Distance(a, b)), target);

        internal static Tweener TweenVector2(Func<Vector2> getter, Action<Vector2> setter, Vector2 end, float duration, bool snapping, UnityEngine.Object target)
            => Register(new ValueTweener<Vector2>(getter, setter, end, duration,
                (a, b, t) => new Vector2(Snap(a.x + (b.x - a.x) * t, snapping), Snap(a.y + (b.y - a.y) * t, snapping)),
                (a, b) => (b - a).magnitude), target);

        internal static Tweener TweenRotation(Func<Quaternion> getter, Action<Quaternion> setter, Quaternion end, float duration, UnityEngine.Object target)
            => Register(new ValueTweener<Quaternion>(getter, setter, end, duration,
                (a, b, t) => Quaternion.Lerp(a, b, t),
                (a, b) => (float)(2.0 * Math.Acos(Math.Min(1.0, Math.Abs(Quaternion.Dot(a, b)))) * 180.0 / Math.PI)), target);

        private static float Snap(float value, bool snapping) => snapping ? (float)Math.Round(value) : value;

        private static T Register<T>(T tween, UnityEngine.Object target) where T : Tween
        {
            tween.Target = target;
            Tweens.Add(tween);
            return tween;
        }

        // Tweens inside a sequence are run by it; a tween whose target was destroyed is killed quietly.
        private static void RunFrame()
        {
            foreach (Tween tween in Tweens.ToList())
            {
                if (!tween.Active || tween.InSequence)
                {
                    Tweens.Remove(tween);
                    continue;
                }
                if (!tween.Playing) continue;
                if (!ReferenceEquals(tween.Target, null) && tween.Target == null)
                {
                    tween.Kill();
                    Tweens.Remove(tween);
                    continue;
                }
                try
                {
                    tween.Advance(tween.IndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    tween.Kill();
                    Engine.Report(e);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.TweenVector3(() => target.localScale, v => target.localScale = v, endValue, duration, false, target);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.TweenVector3(() => target.position, v => target.position = v, endValue, duration, snapping, target);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.TweenFloat(() => target.position.y, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, v, p.z);
            }, endValue, duration, snapping, target);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
            => DOTween.TweenRotation(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, target);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.TweenVector2(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping, target);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => DOTween.TweenFloat(() => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y),
                endValue, duration, snapping, target);
    }
}

// Small working replacement for the DOTween tween library (DG.Tweening), which no registry serves.
// Values move from where they are when a tween starts to their end over its duration, on the engine's
// frames; each ease is a simple curve, and the callbacks fire. Only the members that the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutBack, InBack, OutElastic, InOutExpo }

    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal UnityEngine.Object target;
        internal Action begin;
        internal Action<float> apply;
        bool begun;

        internal virtual float Length => delay + duration;

        /// <summary>Sets the tween to where it is at time t from its start.</summary>
        internal virtual void Goto(float t)
        {
            if (t < delay)
            {
                return;
            }
            if (!begun)
            {
                begun = true;
                begin?.Invoke();
            }
            float p = duration > 0 ? Math.Min(1f, (t - delay) / duration) : 1f;
            apply?.Invoke(Eased(p));
            onUpdate?.Invoke();
        }

        float Eased(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutElastic: return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3) + 1);
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return t;
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
                default: return t;
            }
        }
    }

    public sealed class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            target ??= t.target;
            items.Add(t);
            duration += t.Length;
            return this;
        }

        internal override float Length => duration;

        /// <summary>
        /// A delay set on a whole sequence is ignored here, unlike DOTween, where SetDelay holds
        /// back the whole sequence; each appended tween's own delay still counts.
        /// </summary>
        internal override void Goto(float t)
        {
            float offset = 0;
            foreach (Tween item in items)
            {
                if (t >= offset)
                {
                    item.Goto(t - offset);
                }
                offset += item.Length;
            }
            onUpdate?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween() => Engine.LateFrame += Update;

        /// <summary>For the host: true while a tween that calls back on completion runs.</summary>
        public static bool Busy => active.Any(t => t.onComplete != null && t.loops != -1);

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Add(new Tweener { duration = duration, begin = () => from = getter(), apply = p => setter(from + (endValue - from) * p) }, null);
        }

        public static Sequence Sequence() => Add(new Sequence(), null);

        internal static T Add<T>(T tween, UnityEngine.Object target) where T : Tween
        {
            tween.target = target;
            active.Add(tween);
            return tween;
        }

        // A tween whose object is gone is dropped, as DOTween's safe mode does.
        static void Update()
        {
            foreach (Tween t in active.ToList())
            {
                if (!ReferenceEquals(t.target, null) && t.target == null)
                {
                    active.Remove(t);
                    continue;
                }
                t.elapsed += Engine.Step;
                bool looping = t.loops == -1 && t.Length > 0;
                t.Goto(looping ? t.elapsed % t.Length : t.elapsed);
                if (!looping && t.elapsed >= t.Length)
                {
                    active.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) => DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => Move(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) => Move(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        /// <summary>
        /// This stub turns localRotation, unlike DOTween's DORotate, which tweens the world
        /// rotation; the two agree only when no parent is rotated.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) => Move(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration);

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.To(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);
        }

        static Tweener Move(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            Vector3 from = default;
            var t = new Tweener { duration = duration, begin = () => from = getter(), apply = p => setter(from + (end - from) * p) };
            return DOTween.Add(t, target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// Only -1 repeats the tween here, and any other count plays it once, unlike DOTween, which
        /// plays it that many times.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }
}

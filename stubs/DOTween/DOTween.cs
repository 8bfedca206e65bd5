// Stand-in for DOTween: value tweens advanced by Engine.Step with real easing curves, plus the
// shortcut extensions the game uses.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these six eases exist here, unlike DOTween, which offers many more; SetEase cannot
    /// choose any other.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        OutCubic,
        OutBack
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal Ease ease = Ease.OutQuad;
        internal readonly float duration;
        private readonly UnityEngine.Object target;
        private float elapsed;
        private bool started;

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal bool active { get; private set; } = true;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && TargetAlive() && EnsureStarted() && Apply(() => Evaluate(1f, true)))
            {
                Complete();
            }
            active = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!active) return;
            if (!TargetAlive())
            {
                active = false;
                return;
            }
            if (!EnsureStarted()) return;
            elapsed += deltaTime;
            bool done = elapsed >= duration - 1e-5f;
            float t = done ? 1f : EaseCurve(ease, elapsed / duration);
            if (!Apply(() => Evaluate(t, done))) return;
            if (done) Complete();
        }

        internal void MarkStarted() => started = true;

        private bool EnsureStarted()
        {
            if (started) return true;
            started = true;
            return Apply(Startup);
        }

        internal abstract void Startup();

        internal abstract void Evaluate(float easedTime, bool end);

        private bool TargetAlive() => target is null || target;

        private bool Apply(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween stand-in: a tween's getter or setter failed and the tween was killed: " + e.Message);
                active = false;
                return false;
            }
        }

        private void Complete()
        {
            active = false;
            try
            {
                onComplete?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static float EaseCurve(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return 1f + (s + 1f) * u * u * u + s * u * u;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration) : base(target, duration)
        {
        }

        internal abstract void ChangeToFrom();
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;
        private T endValue;

        internal ValueTweener(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Startup() => startValue = getter();

        internal override void Evaluate(float easedTime, bool end) => setter(end ? endValue : lerp(startValue, endValue, easedTime));

        internal override void ChangeToFrom()
        {
            var current = getter();
            startValue = endValue;
            endValue = current;
            setter(startValue);
            MarkStarted();
        }
    }

    internal sealed class PunchTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3 punch;
        private readonly Vector3[] waypoints;
        private Vector3 startScale;

        internal PunchTweener(Transform transform, Vector3 punch, float duration, int vibrato, float elasticity)
            : base(transform, duration)
        {
            this.transform = transform;
            this.punch = punch;
            ease = Ease.Linear;
            int swings = Math.Max(2, (int)(vibrato * duration));
            waypoints = new Vector3[swings + 1];
            for (int i = 0; i < swings; i++)
            {
                float decay = 1f - (float)i / swings;
                waypoints[i] = i % 2 == 0 ? punch * decay : -punch * (Mathf.Clamp01(elasticity) * decay);
            }
            waypoints[swings] = Vector3.zero;
        }

        internal override void Startup() => startScale = transform.localScale;

        internal override void Evaluate(float easedTime, bool end)
        {
            if (end)
            {
                transform.localScale = startScale;
                return;
            }
            float position = easedTime * waypoints.Length;
            int segment = Math.Min((int)position, waypoints.Length - 1);
            var from = segment == 0 ? Vector3.zero : waypoints[segment - 1];
            float f = position - segment;
            transform.localScale = startScale + from + (waypoints[segment] - from) * f;
        }

        internal override void ChangeToFrom()
        {
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new ValueTweener<int>(null, getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t)));
        }

        /// <summary>
        /// The Vector3 and Color overloads are internal here and take a target, so game code
        /// reaches them only through the shortcut extensions; DOTween has public To overloads for
        /// these types.
        /// </summary>
        internal static Tweener To(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        internal static Tweener To(UnityEngine.Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new ValueTweener<Color>(target, getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            lock (tweens) tweens.Add(tween);
            return tween;
        }

        internal static bool HasActiveTweens
        {
            get
            {
                lock (tweens) return tweens.Exists(t => t.active);
            }
        }

        /// <summary>
        /// Tweens move only when this is called with a step of time, unlike DOTween, which updates
        /// its running tweens every frame on its own.
        /// </summary>
        internal static void Advance(float deltaTime)
        {
            Tween[] running;
            lock (tweens) running = tweens.ToArray();
            foreach (var tween in running) tween.Advance(deltaTime);
            lock (tweens) tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear()
        {
            lock (tweens) tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.ChangeToFrom();
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.Add(new PunchTweener(target, punch, duration, vibrato, elasticity));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(target, () => target.color, x => target.color = x, endValue, duration);
        }
    }
}

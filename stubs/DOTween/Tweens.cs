// Replacement for DOTween, written from this game's calls (DOTween itself is not to be had here): a
// small tween engine. Tweens advance each frame by Time.deltaTime times their own timeScale, driven
// by a component made on first use, and read their start value at their first update.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();

    /// <summary>Linear is the default, as the band's boxes and texture move at a constant speed.</summary>
    public enum Ease { Linear, InCubic, OutElastic }

    public abstract class Tween {
        public float timeScale = 1;
        /// <summary>Called once, at the end of the last loop.</summary>
        public TweenCallback onComplete;
        internal object id, target;
        internal Ease ease = Ease.Linear;
        internal int loops = 1;
        internal bool relative;
        internal float duration;
        internal TweenState state;
        float _position;
        int _loop;

        public void Kill(bool complete = false) {
            if (state == TweenState.Killed) return;
            state = TweenState.Killed;
            if (!complete) return;
            EnsureStarted();
            Render(duration);
            onComplete?.Invoke();
        }

        internal void EnsureStarted() {
            if (state != TweenState.Waiting) return;
            state = TweenState.Running;
            Startup();
        }

        internal void Advance(float deltaTime) {
            EnsureStarted();
            _position += deltaTime;
            for (; duration > 0 && _position >= duration && (loops < 0 || _loop + 1 < loops); _loop++) _position -= duration;
            if (loops >= 0 && _position >= duration) {
                state = TweenState.Killed;
                Render(duration);
                onComplete?.Invoke();
            }
            else
                Render(_position);
        }

        internal abstract void Startup();

        /// <summary>Sets the value this tween has at that time within one loop.</summary>
        internal abstract void Render(float time);

        internal static float Evaluate(Ease ease, float t) {
            switch (ease) {
                case Ease.InCubic: return t * t * t;
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * (2 * MathF.PI) / 0.3f) + 1;
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween {
        readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();
        float _rendered = -1;

        /// <summary>Places the tween after the ones before it; it is then run by this sequence alone.</summary>
        public Sequence Append(Tween t) {
            DOTween.tweens.Remove(t);
            _items.Add((duration, t));
            duration += t.duration;
            return this;
        }

        public float Duration(bool includeLoops = true) =>
            !includeLoops ? duration : loops < 0 ? float.PositiveInfinity : duration * loops;

        internal override void Startup() { }

        /// <summary>Each tween is set while the time lies in its span, and once more at its end.</summary>
        internal override void Render(float time) {
            if (time < _rendered) _rendered = -1;
            foreach (var (at, t) in _items)
                if (time >= at && _rendered < at + t.duration) {
                    t.EnsureStarted();
                    t.Render(Math.Min(time - at, t.duration));
                }
            _rendered = time;
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent _driver;

        internal static T Add<T>(T tween) where T : Tween {
            if (_driver == null) _driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            tweens.Add(tween);
            return tween;
        }

        internal static TweenerCore<T, T, TOptions> To<T, TOptions>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
                                                                   Func<T, T, float, T> lerp, Func<T, T, T> add) =>
            Add(new TweenerCore<T, T, TOptions>(getter, setter, endValue, duration, lerp, add));

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            To<Color, ColorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        /// <summary>Tweens the alpha alone, leaving the colour as the getter gives it.</summary>
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            To(getter, c => {
                var current = getter();
                current.a = c.a;
                setter(current);
            }, new Color(0, 0, 0, endValue), duration);

        internal static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            To<float, NoOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        internal static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            To<Vector2, NoOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To<Vector3, NoOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills every tween whose id or target is the given object.</summary>
        public static void Kill(object targetOrId, bool complete = false) {
            foreach (var t in tweens.ToArray())
                if (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)) t.Kill(complete);
        }

        public static bool IsTweening(object targetOrId) =>
            tweens.Exists(t => t.state != TweenState.Killed && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)));
    }

    /// <summary>The component that drives the tweens.</summary>
    public class DOTweenComponent : MonoBehaviour {
        void Update() {
            foreach (var t in DOTween.tweens.ToArray())
                if (t.state != TweenState.Killed) t.Advance(Time.deltaTime * t.timeScale);
            DOTween.tweens.RemoveAll(t => t.state == TweenState.Killed);
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween {
            t.loops = loops;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween {
            t.target = target;
            return t;
        }

        /// <summary>The end value becomes the start value plus the given one.</summary>
        public static T SetRelative<T>(this T t) where T : Tween {
            t.relative = true;
            return t;
        }

        /// <summary>Blendable tweens here apply their own differences, so nothing more is needed.</summary>
        public static T Blendable<T>(this T t) where T : Tween => t;
    }
}

namespace DG.Tweening.Core {
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener {
        readonly DOGetter<T1> _getter;
        readonly DOSetter<T1> _setter;
        readonly Func<T1, T1, float, T1> _lerp;
        readonly Func<T1, T1, T1> _add;
        T1 _start, _end;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration,
                             Func<T1, T1, float, T1> lerp, Func<T1, T1, T1> add) {
            _getter = getter;
            _setter = setter;
            _end = endValue;
            this.duration = duration;
            _lerp = lerp;
            _add = add;
        }

        internal override void Startup() {
            _start = _getter();
            if (relative) _end = _add(_start, _end);
        }

        internal override void Render(float time) =>
            _setter(time < duration ? _lerp(_start, _end, Evaluate(ease, time / duration)) : _end);
    }
}

namespace DG.Tweening.Core.Enums {
    /// <summary>Where a tween is in its life: it reads its start value when it leaves Waiting.</summary>
    internal enum TweenState { Waiting, Running, Killed }
}

namespace DG.Tweening.Plugins.Options {
    public struct ColorOptions { }
    internal struct NoOptions { }
}

// Stand-in for the DOTween tweening library (DG.Tweening): tweens run on the engine's clock, advanced each frame by a hidden kept object.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core.Enums
{
    /// <summary>What a sequence does when one of its tweens' targets is destroyed; this stand-in always kills the whole sequence.</summary>
    public enum NestedTweenFailureBehaviour { TryToPreserveSequence, KillWholeSequence }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Lives on the hidden kept object: advances every running tween by the frame's deltaTime.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update() { DOTween.Advance(Time.deltaTime); }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, OutQuad, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// A running animation. Its position is the time since it was created (delay included); OnComplete
    /// fires once, after the last loop. A tween whose target object was destroyed is killed silently.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true;
        private bool _started;

        internal float FullDuration => delay + duration * Math.Max(loops, 1);
        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Moves the tween to time t (delay included); true once it has reached its end.</summary>
        internal bool Goto(float t)
        {
            position = t;
            float local = t - delay;
            if (local < 0f) return false;
            if (!_started) { _started = true; Startup(); }
            bool done = (loops >= 0 || duration <= 0f) && local >= duration * Math.Max(loops, 1);
            int loop = done ? Math.Max(loops, 1) - 1 : (int)(local / duration);
            float k = done || duration <= 0f ? 1f : (local - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) k = 1f - k;
            Apply(k);
            return done;
        }

        internal void Finish()
        {
            active = false;
            onComplete?.Invoke();
        }

        internal virtual void Startup() { }
        /// <summary>Shows the state at k (0..1) through one loop, before easing.</summary>
        internal abstract void Apply(float k);
    }

    /// <summary>A tween from a start value (read when it starts) to an end value.</summary>
    public sealed class Tweener : Tween
    {
        private Action _startup;
        private Action<float> _apply;
        internal Action makeFrom;

        internal override void Startup() { _startup(); }
        internal override void Apply(float k) { _apply(Evaluate(ease, k)); }

        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            bool isFrom = false;
            var t = new Tweener { target = target, duration = duration };
            t._startup = () => { if (!isFrom) start = get(); };
            t._apply = k => set(lerp(start, end, k));
            t.makeFrom = () => { isFrom = true; start = end; end = get(); set(start); };
            DOTween.Add(t);
            return t;
        }

        private static float Evaluate(Ease e, float k)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * k) - 1f);
                case Ease.OutQuad: return k * (2f - k);
                case Ease.InBack: return k * k * ((s + 1f) * k - s);
                case Ease.OutBack: k -= 1f; return k * k * ((s + 1f) * k + s) + 1f;
                default: return k;
            }
        }
    }

    /// <summary>Tweens, intervals and callbacks one after the other.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _tweens = new List<KeyValuePair<float, Tween>>();
        private readonly List<KeyValuePair<float, TweenCallback>> _callbacks = new List<KeyValuePair<float, TweenCallback>>();
        private int _nextCallback;

        internal Sequence() { ease = Ease.Linear; }

        internal override bool TargetGone => _tweens.Exists(p => p.Value.TargetGone);

        internal void Add(Tween t)
        {
            DOTween.Remove(t);
            _tweens.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.FullDuration;
        }

        internal void AddCallback(TweenCallback callback) { _callbacks.Add(new KeyValuePair<float, TweenCallback>(duration, callback)); }

        internal override void Apply(float k)
        {
            float time = k * duration;
            foreach (var p in _tweens)
                if (p.Value.active && time >= p.Key && p.Value.Goto(time - p.Key)) p.Value.Finish();
            while (_nextCallback < _callbacks.Count && _callbacks[_nextCallback].Key <= time) _callbacks[_nextCallback++].Value();
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _running = new List<Tween>();
        private static DOTweenComponent _runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Sequence Sequence()
        {
            var s = new DG.Tweening.Sequence();
            Add(s);
            return s;
        }

        /// <summary>
        /// Starts running a tween. The hidden runner is (re)created when missing; when it was destroyed
        /// (EngineHost.Reset destroys kept objects too) the tweens it ran go with it.
        /// </summary>
        internal static void Add(Tween t)
        {
            if (_runner == null)
            {
                _running.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }
            _running.Add(t);
        }

        internal static void Remove(Tween t) { _running.Remove(t); }

        internal static void Advance(float deltaTime)
        {
            foreach (var t in _running.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) { t.active = false; continue; }
                try { if (t.Goto(t.position + deltaTime)) t.Finish(); }
                catch (Exception e) { t.active = false; EngineCore.Report(e, "DOTween tween"); }   // an error kills only its own tween
            }
            _running.RemoveAll(t => !t.active);
        }

        internal static int KillTarget(object target)
        {
            int n = 0;
            foreach (var t in _running.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.Kill(); n++; }
            return n;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is, without firing OnComplete (null-safe, as in the library).</summary>
        public static void Kill(this Tween t)
        {
            if (t == null || !t.active) return;
            t.active = false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Plays the tween from the given value to the current one; the target jumps to the given value at once.</summary>
        public static Tweener From(this Tweener t) { t.makeFrom(); return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(callback); return s; }
    }

    /// <summary>The DO... shortcuts on engine objects; each tween's target is the object it is called on.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, s => target.localScale = s, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale.y,
                y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.anchoredPosition.y,
                y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        /// <summary>Kills every running tween whose target is this object, as Kill does; returns how many. The scripts
        /// pass complete only as false, so completing first is not supported.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target);
        }
    }
}

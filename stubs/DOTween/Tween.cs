// Stand-in for DOTween's tweens: values driven from a start to an end over time by the frame loop, with eases and callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isBackwards;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        public TweenCallback onStart;
        internal float duration, delay, delayElapsed, position;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool autoKill = DOTween.defaultAutoKill, speedBased, independentUpdate, isRelative, isFrom;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool active = true, playing, started, complete;
        internal Sequence parent;
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Captures the start value the first time the tween runs (after its delay).
        internal virtual void Startup() { }
        protected abstract void Render(float loopPosition, int loopIndex, bool reversed);

        internal void Advance(float dt)
        {
            if (!active || !playing || complete) return;
            dt *= timeScale * DOTween.timeScale;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Goto(position + (isBackwards ? -dt : dt));
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
            onStart?.Invoke();
        }

        // Moves the tween to a position (seconds from its start, loops included) and applies the value there.
        internal void Goto(float to)
        {
            if (!active) return;
            EnsureStarted();
            float full = FullDuration;
            to = Math.Max(0f, Math.Min(to, full));
            int oldLoop = duration > 0f ? (int)(position / duration) : 0;
            position = to;
            int loop = duration > 0f ? (int)(to / duration) : (to >= full ? Math.Max(loops, 1) - 1 : 0);
            float inLoop = duration > 0f ? to - loop * duration : 0f;
            bool reachedEnd = to >= full;
            if (reachedEnd && loop > 0 && inLoop <= 0f && duration > 0f) { loop--; inLoop = duration; }
            if (duration <= 0f) inLoop = 0f;
            if (loop > oldLoop && duration > 0f) Render(duration, oldLoop, loopType == LoopType.Yoyo && oldLoop % 2 == 1);
            Render(duration > 0f ? inLoop : (reachedEnd ? 1f : 0f), loop, loopType == LoopType.Yoyo && loop % 2 == 1);
            onUpdate?.Invoke();
            if (loop > oldLoop && !reachedEnd) onStepComplete?.Invoke();
            if (reachedEnd && !complete)
            {
                complete = true;
                playing = false;
                onStepComplete?.Invoke();
                onComplete?.Invoke();
                if (autoKill && parent == null) Kill();
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !this.complete) Goto(FullDuration);
            if (!active) return;
            active = false;
            playing = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<bool, float> startup;
        private readonly Action<float> render;

        internal Tweener(Func<bool, float> startup, Action<float> render) { this.startup = startup; this.render = render; }

        internal override void Startup()
        {
            float distance = startup(isRelative);
            if (speedBased) duration = duration > 0f ? distance / duration : 0f;
        }

        protected override void Render(float loopPosition, int loopIndex, bool reversed)
        {
            float t = duration > 0f ? loopPosition / duration : loopPosition;
            if (reversed) t = 1f - t;
            float e = EaseCurve.Evaluate(ease, t);
            if (isFrom) e = 1f - e;
            render((loopType == LoopType.Incremental ? loopIndex : 0) + e);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        private readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        private float lastInsert, rendered = -1f;
        private int lastLoop;

        protected override void Render(float loopPosition, int loopIndex, bool reversed)
        {
            float t = reversed ? duration - loopPosition : loopPosition;
            foreach (var item in items.ToList())
            {
                float local = t - item.Key - item.Value.delay;
                if (local >= 0f || item.Value.started) item.Value.Goto(Math.Max(0f, local));
            }
            if (loopIndex != lastLoop) { rendered = -1f; lastLoop = loopIndex; }
            foreach (var cb in callbacks.ToList())
                if (cb.Key > rendered && cb.Key <= t) cb.Value?.Invoke();
            rendered = Math.Max(rendered, t);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        public static AutoPlay defaultAutoPlay = AutoPlay.All;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool defaultAutoKill = true, useSafeMode = true, defaultTimeScaleIndependent;
        public static UpdateType defaultUpdateType = UpdateType.Normal;
        public static float timeScale = 1f;

        static DOTween()
        {
            FrameLoop.OnFrameUpdate += () => Step(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
            FrameLoop.OnLateUpdate += () => Step(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
            FrameLoop.OnFixedStep += () => Step(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
            FrameLoop.OnReset += () => Clear();
        }

        private static T Register<T>(T t, bool autoPlay) where T : Tween
        {
            t.loopType = defaultLoopType;
            t.updateType = defaultUpdateType;
            t.independentUpdate = defaultTimeScaleIndependent;
            t.playing = autoPlay;
            lock (tweens) tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) { lock (tweens) tweens.Remove(t); }

        private static bool AutoPlayTweeners => defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlayTweeners;

        private static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            T start = default(T), end = endValue;
            var t = new Tweener(relative => { start = getter(); if (relative) end = add(start, endValue); return distance(start, end); }, e => setter(lerp(start, end, e)));
            t.duration = duration;
            return Register(t, AutoPlayTweeners);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, e) => new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e),
                (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z),
                (a, b) => (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z)));
        }

        internal static void Step(UpdateType kind, float deltaTime, float unscaledDeltaTime)
        {
            Tween[] list;
            lock (tweens) list = tweens.ToArray();
            foreach (var t in list)
                if (t.updateType == kind && t.parent == null) t.Advance(t.independentUpdate ? unscaledDeltaTime : deltaTime);
        }
        /// <summary>
        /// Only the tween list is cleared here and destroy is ignored. In DOTween, true also
        /// destroys its GameObject and resets its settings.
        /// </summary>
        public static void Clear(bool destroy = false) { lock (tweens) tweens.Clear(); }
    }
}

// Stand-in for the Unity player's frame loop: the player and the tests drive it one frame at a time, in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] snapshot = new MonoBehaviour[0];
        static bool dirty;
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        // The simulated length of one frame in seconds (before Time.timeScale).
        public static float DeltaTime { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        // Hooks for other stand-ins that tick with the loop (physics, tweens, containers, state machines).
        // Raised at the start of each frame, before the fixed steps and the updates (the input libraries read their sources then).
        public static event Action OnFrameStart;
        public static event Action OnFixedStep;
        public static event Action OnFrameUpdate;
        public static event Action OnLateUpdate;
        public static event Action OnEndOfFrame;
        public static event Action OnReset;

        internal static void Register(MonoBehaviour mb)
        {
            var t = mb.GetType();
            if (!orders.TryGetValue(t, out int o))
            {
                o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
                orders[t] = o;
            }
            mb.lcOrder = o;
            int i = behaviours.Count;
            while (i > 0 && behaviours[i - 1].lcOrder > o) i--;
            behaviours.Insert(i, mb);
            dirty = true;
        }
        internal static void Unregister(MonoBehaviour mb) { if (behaviours.Remove(mb)) dirty = true; pendingStart.Remove(mb); }
        internal static void QueueStart(MonoBehaviour mb) => pendingStart.Add(mb);
        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.time + Math.Max(0f, t)));

        static MonoBehaviour[] Current()
        {
            if (dirty) { snapshot = behaviours.ToArray(); dirty = false; }
            return snapshot;
        }

        static void RunStarts()
        {
            for (int round = 0; round < 100 && pendingStart.Count > 0; round++)
            {
                var batch = pendingStart.OrderBy(m => m.lcOrder).ToArray();
                bool any = false;
                foreach (var mb in batch)
                {
                    if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                    if (!mb.lcOn) continue;
                    pendingStart.Remove(mb);
                    mb.lcStarted = true;
                    any = true;
                    Messages.Call(mb, "Start");
                }
                if (!any) break;
            }
        }

        static void Each(Func<MonoBehaviour, Action> pick)
        {
            foreach (var mb in Current())
            {
                if (!mb.lcOn || !mb.lcStarted || mb.destroyed) continue;
                mb.ResolveFns();
                var a = pick(mb);
                if (a != null) Messages.Run(a, mb);
            }
        }

        static void Hook(Action hook)
        {
            if (hook == null) return;
            foreach (Action a in hook.GetInvocationList()) Messages.Run(a, null);
        }

        public static void Step()
        {
            Time.BeginFrame(DeltaTime);
            Hook(OnFrameStart);
            RunStarts();
            while (Time.NextFixedStep())
            {
                Each(m => m.lcFixedUpdate);
                Hook(OnFixedStep);
                Coroutines.Step(CoroutinePhase.FixedUpdate);
            }
            Time.EndFixedSteps();
            RunStarts();
            Each(m => m.lcUpdate);
            Hook(OnFrameUpdate);
            Coroutines.StepInvokes();
            Coroutines.Step(CoroutinePhase.Update);
            Each(m => m.lcLateUpdate);
            Hook(OnLateUpdate);
            Coroutines.Step(CoroutinePhase.EndOfFrame);
            Hook(OnEndOfFrame);
            DestroyDue();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        // Steps frames until the condition holds (checked before each frame); false if maxFrames ran out or quit was requested first.
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        // Steps frames for the given simulated seconds (unscaled, so a paused game still ends).
        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime + 1e-6f < end && !QuitRequested) Step();
        }

        static void DestroyDue()
        {
            var due = pendingDestroy.Where(p => p.at <= Time.time + 1e-6f).ToArray();
            foreach (var p in due) pendingDestroy.Remove(p);
            foreach (var p in due) if (Object.IsAlive(p.obj)) p.obj.DestroyNow();
        }

        // Sends OnApplicationQuit to every running script.
        internal static void SendQuit()
        {
            foreach (var mb in Current()) if (!mb.destroyed && mb.gameObject != null && mb.gameObject.Live) Messages.Call(mb, "OnApplicationQuit");
        }

        // Forgets every object, coroutine and timer and restarts the clock (for tests).
        public static void Reset()
        {
            // As when the player stops, the objects still alive are destroyed with their OnDisable and OnDestroy (sockets close).
            foreach (var go in Object.live.OfType<GameObject>().Where(g => !g.destroyed && g.transform.parent == null).ToArray())
            {
                try { Object.DestroyImmediate(go); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var o in Object.live.ToArray()) o.destroyed = true;
            Object.live.Clear();
            behaviours.Clear(); pendingStart.Clear(); pendingDestroy.Clear(); dirty = true;
            Coroutines.Clear();
            Time.Reset();
            QuitRequested = false;
            Application.isQuitting = false;
            PlayerPrefs.DeleteAll();
            Hook(OnReset);
        }
    }
}

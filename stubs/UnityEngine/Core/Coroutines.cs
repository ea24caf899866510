// Stand-in for Unity's coroutines: the yield instructions, AsyncOperation, and the scheduler that the frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal float resumeAt;
        internal int lastFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
        public override void Reset() { until = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        float progressValue;
        bool doneValue;
        public AsyncOperation() { }
        public bool isDone => doneValue;
        public float progress { get { return doneValue ? 1f : progressValue; } protected set { progressValue = value; } }
        /// <summary>
        /// Nothing in this class reads this flag. In Unity, false holds a scene load at progress
        /// 0.9 with isDone false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        // Marks the operation done and fires `completed` (for the stand-ins that run loads).
        public void Complete()
        {
            if (doneValue) return;
            doneValue = true;
            completed?.Invoke(this);
        }
    }

    internal enum CoroutinePhase { Update, FixedUpdate, EndOfFrame }

    // The running coroutines and pending Invoke calls, stepped by FrameLoop.
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float rate; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static void Clear() { running.Clear(); invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in running.Where(c => c.owner == (object)owner && match(c)).ToArray()) Finish(c);
        }
        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);
        static void Finish(Coroutine c) { c.done = true; c.stack.Clear(); running.Remove(c); }

        // Runs the coroutine until its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.wait = null;
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, c.owner); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = e.Current;
                if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; c.wait = cy; return; }
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
                c.wait = y;
                return;
            }
        }

        static bool Ready(Coroutine c, CoroutinePhase phase)
        {
            var w = c.wait;
            if (w is WaitForEndOfFrame) return phase == CoroutinePhase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == CoroutinePhase.FixedUpdate;
            if (phase != CoroutinePhase.Update || c.lastFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Step(CoroutinePhase phase)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.Live) { Finish(c); continue; }
                bool ready;
                try { ready = Ready(c, phase); }
                catch (Exception ex) { Debug.LogException(ex, c.owner); Finish(c); continue; }
                if (ready) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + Math.Max(0f, time), rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

        internal static void StepInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !i.owner.gameObject.Live) continue;
                if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                if (!Messages.Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }
    }
}

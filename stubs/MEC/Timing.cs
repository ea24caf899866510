// Stand-in for More Effective Coroutines (MovementEffects.Timing): runs IEnumerator<float> coroutines on the frame loop; a yielded value is the time to resume at.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        private sealed class Routine
        {
            public IEnumerator<float> coroutine;
            public int segment;
            public float resumeAt;
            public IEnumerator<float> waitingFor;
            public Timing waitingOn;
        }

        private const int UpdateSegment = 0, FixedUpdateSegment = 1, LateUpdateSegment = 2, SlowUpdateSegment = 3;
        private const float SlowUpdateInterval = 1f / 7f;
        private static Timing instance;
        private static Routine current;
        private readonly List<Routine> routines = new List<Routine>();
        private float lastSlowUpdate;

        public static Timing Instance
        {
            get { if (instance == null) instance = new GameObject("Movement Effects").AddComponent<Timing>(); return instance; }
            set { instance = value; }
        }

        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;

        public static void CallDelayed(float delay, Action action) { Instance.Run(Delayed(delay, action), UpdateSegment); }

        // Holds the coroutine now running until the other one ends; a coroutine that is not running is waited on for no time.
        public static float WaitUntilDone(IEnumerator<float> otherCoroutine, bool warnOnIssue, Timing instance)
        {
            Timing owner = instance ?? Instance;
            if (current == null || !owner.IsRunning(otherCoroutine)) return 0f;
            current.waitingFor = otherCoroutine;
            current.waitingOn = owner;
            return float.NaN;
        }

        // The segment is the project's MovementEffects.Segment (Update, FixedUpdate, LateUpdate, SlowUpdate).
        public IEnumerator<float> RunCoroutineOnInstance<TSegment>(IEnumerator<float> coroutine, TSegment segment) where TSegment : struct, Enum
        {
            return Run(coroutine, Convert.ToInt32(segment));
        }

        public void KillCoroutineOnInstance(IEnumerator<float> coroutine) { routines.RemoveAll(r => r.coroutine == coroutine); }

        private bool IsRunning(IEnumerator<float> coroutine) => this != null && routines.Exists(r => r.coroutine == coroutine);

        private IEnumerator<float> Run(IEnumerator<float> coroutine, int segment)
        {
            if (coroutine == null) return null;
            Routine r = new Routine { coroutine = coroutine, segment = segment };
            routines.Add(r);
            Advance(r);
            return coroutine;
        }

        private static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }

        private void Update()
        {
            Step(UpdateSegment);
            if (Time.time - lastSlowUpdate >= SlowUpdateInterval) { lastSlowUpdate = Time.time; Step(SlowUpdateSegment); }
        }

        private void FixedUpdate() { Step(FixedUpdateSegment); }
        private void LateUpdate() { Step(LateUpdateSegment); }

        private void Step(int segment)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.segment != segment || !routines.Contains(r)) continue;
                if (r.waitingFor != null)
                {
                    if (r.waitingOn != null && r.waitingOn.IsRunning(r.waitingFor)) continue;
                    r.waitingFor = null;
                    r.waitingOn = null;
                }
                if (Time.time < r.resumeAt) continue;
                Advance(r);
            }
        }

        private void Advance(Routine r)
        {
            Routine previous = current;
            current = r;
            bool alive;
            try { alive = r.coroutine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); alive = false; }
            finally { current = previous; }
            if (!alive) { routines.Remove(r); return; }
            float value = r.coroutine.Current;
            r.resumeAt = float.IsNaN(value) ? 0f : value;
        }
    }
}

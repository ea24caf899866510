// Stand-in for Unity's trigger messages: each fixed step, a trigger collider and another collider (one of them with a rigidbody)
// whose bounds overlap get OnTriggerEnter, then OnTriggerStay while they do, and OnTriggerExit when they part.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Track(Collider collider)
        {
            if (colliders.Count == 0) { FrameLoop.OnFixedStep += StepTriggers; FrameLoop.OnReset += () => touching.Clear(); }
            colliders.Add(collider);
        }

        static bool Active(Collider c) => c.enabled && c.gameObject != null && c.gameObject.Live && !(c is WheelCollider);

        static bool Ignored(Collider a, Collider b)
        {
            return ignoredPairs.Contains((a, b)) || (uint)a.gameObject.layer < 32 && (uint)b.gameObject.layer < 32 && ignoredLayers[a.gameObject.layer, b.gameObject.layer];
        }

        static void StepTriggers()
        {
            colliders.RemoveAll(c => c == null);
            Collider[] active = colliders.Where(Active).ToArray();
            Dictionary<Collider, Bounds> bounds = active.ToDictionary(c => c, c => c.bounds);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in active.Where(c => c.isTrigger))
            {
                foreach (Collider other in active)
                {
                    if (other == trigger || other.isTrigger && now.Contains((other, trigger)) || Ignored(trigger, other)) continue;
                    Rigidbody a = trigger.attachedRigidbody, b = other.attachedRigidbody;
                    if (a == null && b == null && !(other is CharacterController) || a != null && a == b) continue;
                    if (bounds[trigger].Intersects(bounds[other])) now.Add((trigger, other));
                }
            }
            HashSet<(Collider, Collider)> before = touching;
            touching = now;
            foreach ((Collider, Collider) pair in now) Send(before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair);
            foreach ((Collider, Collider) pair in before.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null)) Send("OnTriggerExit", pair);
        }

        // Unity tells both colliders' objects, and a rigidbody's object of its child colliders.
        static void Send(string message, (Collider, Collider) pair)
        {
            Tell(pair.Item1, pair.Item2, message);
            Tell(pair.Item2, pair.Item1, message);
        }

        static void Tell(Collider self, Collider other, string message)
        {
            if (self == null || !self.gameObject.Live) return;
            self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}

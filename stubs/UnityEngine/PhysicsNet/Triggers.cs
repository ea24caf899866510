// Stand-in for Unity's trigger and collision messages: each fixed step, a trigger collider and another collider (one of them with a
// rigidbody) whose bounds overlap get OnTriggerEnter, then OnTriggerStay while they do, and OnTriggerExit when they part; two solid
// colliders of different rigidbodies (one of them moved by the physics) or of a rigidbody and a static collider get
// OnCollisionEnter, OnCollisionStay and OnCollisionExit the same way, with the contact at the middle of their overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contacting = new HashSet<(Collider, Collider)>();

        internal static void Track(Collider collider)
        {
            if (colliders.Count == 0) { FrameLoop.OnFixedStep += StepTriggers; FrameLoop.OnReset += () => { touching.Clear(); contacting.Clear(); }; }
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
            StepCollisions(active, bounds);
        }

        // A character controller's contacts are its own moves' (OnControllerColliderHit), not collisions.
        static void StepCollisions(Collider[] active, Dictionary<Collider, Bounds> bounds)
        {
            Collider[] solid = active.Where(c => !c.isTrigger && !(c is CharacterController)).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider collider in solid)
            {
                Rigidbody a = collider.attachedRigidbody;
                if (a == null || !a.detectCollisions) continue;
                foreach (Collider other in solid)
                {
                    Rigidbody b = other.attachedRigidbody;
                    if (other == collider || b == a || b != null && (!b.detectCollisions || now.Contains((other, collider))) || a.isKinematic && (b == null || b.isKinematic) || Ignored(collider, other)) continue;
                    if (bounds[collider].Intersects(bounds[other])) now.Add((collider, other));
                }
            }
            HashSet<(Collider, Collider)> before = contacting;
            contacting = now;
            foreach ((Collider, Collider) pair in now) Collide(before.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter", pair, bounds);
            foreach ((Collider, Collider) pair in before.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null)) Collide("OnCollisionExit", pair, null);
        }

        // Each side is told of the other: its collider and rigidbody, the velocity of the side told relative to the other's and the contact.
        static void Collide(string message, (Collider, Collider) pair, Dictionary<Collider, Bounds> bounds)
        {
            Vector3 point = bounds == null ? pair.Item1.ClosestPointOnBounds(pair.Item2.bounds.center) : Overlap(bounds[pair.Item1], bounds[pair.Item2]);
            Tell(pair.Item1, pair.Item2, message, point);
            Tell(pair.Item2, pair.Item1, message, point);
        }

        static Vector3 Overlap(Bounds a, Bounds b) => (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;

        static void Tell(Collider self, Collider other, string message, Vector3 point)
        {
            if (self == null || !self.gameObject.Live) return;
            Rigidbody own = self.attachedRigidbody, others = other.attachedRigidbody;
            Vector3 velocity = (own != null ? own.velocity : Vector3.zero) - (others != null ? others.velocity : Vector3.zero);
            Collision collision = new Collision { collider = other, rigidbody = others, relativeVelocity = velocity, contacts = new[] { new ContactPoint { point = point, thisCollider = self } } };
            self.gameObject.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
            if (own != null && own.gameObject != self.gameObject) own.gameObject.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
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

// Stand-in for Unity's colliders, wheel colliders, character controller and collision data: values kept; the contacts are the
// trigger and collision messages' (Triggers.cs).
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        PhysicMaterial ownMaterial;
        public Collider() { Physics.Track(this); }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public PhysicMaterial sharedMaterial { get; set; }
        public PhysicMaterial material
        {
            get { return ownMaterial ?? (ownMaterial = sharedMaterial == null ? new PhysicMaterial() : new PhysicMaterial(sharedMaterial.name + " (Instance)")); }
            set { ownMaterial = value; sharedMaterial = value; }
        }
        public Rigidbody attachedRigidbody { get { return gameObject == null ? null : gameObject.GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); } }
        /// <summary>
        /// Every shape is treated as its bounds box in this stub, so spheres and capsules get box
        /// corners; Unity follows the collider's own shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) { return ClosestPointOnBounds(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 min = b.min, max = b.max;
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }

        internal Bounds Scaled(Vector3 localCenter, Vector3 localSize)
        {
            if (transform == null) return new Bounds(localCenter, localSize);
            Vector3 s = transform.lossyScale;
            // Rotation is ignored in this stub and only scale is applied; Unity's bounds enclose
            // the rotated shape.
            return new Bounds(transform.TransformPoint(localCenter), new Vector3(Mathf.Abs(localSize.x * s.x), Mathf.Abs(localSize.y * s.y), Mathf.Abs(localSize.z * s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return Scaled(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { return Scaled(center, Vector3.one * (2f * radius)); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.one * (2f * radius);
                float h = Mathf.Max(height, 2f * radius);
                if (direction == 0) s.x = h; else if (direction == 1) s.y = h; else s.z = h;
                return Scaled(center, s);
            }
        }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 forwardDir { get; set; }
        public Vector3 sidewaysDir { get; set; }
    }

    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float steerAngle { get; set; }
        public float rpm { get; set; }
    }

    public class CharacterController : Collider
    {
        public bool detectCollisions { get; set; } = true;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float separation { get; set; }
        public Collider thisCollider { get; set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get; set; }
        public Vector3 impulse { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public int contactCount { get { return contacts.Length; } }
        public Transform transform { get { return collider != null ? collider.transform : rigidbody != null ? rigidbody.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : rigidbody != null ? rigidbody.gameObject : null; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
        public int GetContacts(ContactPoint[] contacts)
        {
            int n = Math.Min(contacts.Length, this.contacts.Length);
            Array.Copy(this.contacts, contacts, n);
            return n;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}

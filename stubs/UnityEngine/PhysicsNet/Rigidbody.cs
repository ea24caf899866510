// Stand-in for Unity's Rigidbody: keeps its state, forces change its velocities, each fixed step moves its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        Vector3 ownPosition;
        Quaternion ownRotation = Quaternion.identity;
        float massValue = 1f;
        bool sleeping;

        public Rigidbody()
        {
            lock (bodies) bodies.Add(this);
        }

        static Rigidbody()
        {
            FrameLoop.OnFixedStep += StepAll;
        }

        public float mass { get { return massValue; } set { massValue = Mathf.Max(value, 1e-7f); } }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float maxDepenetrationVelocity { get; set; } = 1e10f;
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public Vector3 centerOfMass { get; set; }

        public Vector3 position
        {
            get { return transform != null ? transform.position : ownPosition; }
            set { if (transform != null) transform.position = value; else ownPosition = value; }
        }

        public Quaternion rotation
        {
            get { return transform != null ? transform.rotation : ownRotation; }
            set { if (transform != null) transform.rotation = value; else ownRotation = value; }
        }

        public Vector3 worldCenterOfMass { get { return position + rotation * centerOfMass; } }

        public void ResetInertiaTensor() { inertiaTensor = Vector3.one * mass; inertiaTensorRotation = Quaternion.identity; }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public void MovePosition(Vector3 position) { this.position = position; }
        public void MoveRotation(Quaternion rot) { rotation = rot; }

        static Vector3 Change(Vector3 amount, ForceMode mode, Vector3 divisor)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: return Div(amount, divisor) * dt;
                case ForceMode.Impulse: return Div(amount, divisor);
                case ForceMode.Acceleration: return amount * dt;
                default: return amount;
            }
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            velocity += Change(force, mode, new Vector3(mass, mass, mass));
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(rotation * force, mode); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            Quaternion frame = rotation * inertiaTensorRotation;
            Vector3 local = Quaternion.Inverse(frame) * torque;
            Vector3 w = angularVelocity + frame * Change(local, mode, inertiaTensor);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(rotation * torque, mode); }
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        /// <summary>
        /// upwardsModifier is ignored and full force applies anywhere within the radius, unlike
        /// Unity, where force falls off with distance.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = position - explosionPosition;
            if (d.magnitude <= explosionRadius) AddForce(d.normalized * explosionForce, mode);
        }

        static void StepAll()
        {
            Rigidbody[] all;
            lock (bodies)
            {
                bodies.RemoveAll(b => b == null);
                all = bodies.ToArray();
            }
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody b in all)
            {
                if (b.gameObject != null && b.gameObject.activeInHierarchy) b.Step(dt);
            }
        }

        /// <summary>
        /// useGravity is never read here, so bodies do not fall as in Unity, and nothing collides.
        /// </summary>
        void Step(float dt)
        {
            if (isKinematic || sleeping) return;
            Vector3 v = velocity * Mathf.Clamp01(1f - drag * dt);
            Vector3 w = angularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            velocity = v;
            angularVelocity = w;
            if (v != Vector3.zero) position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) rotation = Quaternion.AngleAxis(angle, w.normalized) * rotation;
        }
    }
}

// Stand-in for Obi (particle fluids): the solver steps at each fixed update and reports its particles' contacts with the colliders; the emitter places its shape's points as particles; nothing moves them (no fluid simulation).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oni
{
    public struct Contact { public int particle; public int other; public float distance; }
}

namespace Obi
{
    [Flags] public enum ParticleData { NONE = 0, PHYSICAL = 0x3FC }

    public class ObiList<T>
    {
        public T[] Data = new T[0];
        public int Count;
    }

    public class ObiSolver : MonoBehaviour
    {
        public struct ParticleInActor { public int indexInActor; }
        public class ObiCollisionEventArgs : EventArgs { public ObiList<Oni.Contact> contacts = new ObiList<Oni.Contact>(); }

        public int maxParticles = 5000;
        public event EventHandler<ObiCollisionEventArgs> OnCollision;
        public event EventHandler OnStepBegin;
        private Vector3[] positionsBuf, velocitiesBuf, radiiBuf;
        private Quaternion[] orientationsBuf, restOrientationsBuf;
        private ParticleInActor[] actorsBuf;
        private T[] Buffer<T>(ref T[] b) => b != null && b.Length == maxParticles ? b : (b = new T[maxParticles]);
        public Vector3[] positions => Buffer(ref positionsBuf);
        public Vector3[] velocities => Buffer(ref velocitiesBuf);
        public Vector3[] principalRadii => Buffer(ref radiiBuf);
        public Quaternion[] orientations => Buffer(ref orientationsBuf);
        public Quaternion[] restOrientations => Buffer(ref restOrientationsBuf);
        public ParticleInActor[] particleToActor => Buffer(ref actorsBuf);

        // A step: its beginning, then the contacts of its emitters' live particles (a particle within its radius of a
        // collider, its distance to the collider's surface less its radius, negative inside).
        private void FixedUpdate()
        {
            OnStepBegin?.Invoke(this, EventArgs.Empty);
            ObiCollisionEventArgs step = new ObiCollisionEventArgs();
            List<Oni.Contact> contacts = new List<Oni.Contact>();
            foreach (ObiEmitter emitter in GetComponentsInChildren<ObiEmitter>())
            {
                for (int i = 0; i < emitter.ActiveParticles; i++)
                {
                    int particle = emitter.particleIndices[i];
                    float radius = principalRadii[particle].x;
                    foreach (KeyValuePair<int, Component> collider in ObiColliderBase.idToCollider)
                    {
                        float distance = Distance(collider.Value as Collider, positions[particle]) - radius;
                        if (distance <= radius)
                        {
                            contacts.Add(new Oni.Contact { particle = particle, other = collider.Key, distance = distance });
                        }
                    }
                }
            }

            step.contacts.Data = contacts.ToArray();
            step.contacts.Count = contacts.Count;
            OnCollision?.Invoke(this, step);
        }

        // A terrain's surface is its height under the point; another collider's its bounds. Infinite when out of reach.
        private static float Distance(Collider collider, Vector3 point)
        {
            if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy)
            {
                return float.PositiveInfinity;
            }

            if (collider is TerrainCollider terrain && terrain.terrainData != null)
            {
                Vector3 origin = terrain.transform.position, size = terrain.terrainData.size;
                float u = (point.x - origin.x) / size.x, v = (point.z - origin.z) / size.z;
                return u < 0f || u > 1f || v < 0f || v > 1f ? float.PositiveInfinity : point.y - origin.y - terrain.terrainData.GetInterpolatedHeight(u, v);
            }

            Bounds bounds = collider.bounds;
            if (!bounds.Contains(point))
            {
                return (bounds.ClosestPoint(point) - point).magnitude;
            }

            Vector3 min = point - bounds.min, max = bounds.max - point;
            return -Mathf.Min(Mathf.Min(min.x, min.y, min.z), Mathf.Min(max.x, max.y, max.z));
        }
    }

    public class ObiEmitterMaterial : ScriptableObject
    {
        public float resolution = 1f;
        public void CommitChanges() { }
    }

    public class ObiCollisionMaterial : ScriptableObject { }

    public class ObiEmitter : MonoBehaviour
    {
        public class ObiParticleEventArgs : EventArgs { public int index; }
        public ObiEmitterMaterial EmitterMaterial;
        public int NumParticles = 1000;
        public float speed;
        public event EventHandler<ObiParticleEventArgs> OnKillParticle;
        private float[] lifeBuf;
        private int[] indicesBuf;
        private Vector3[] radiiBuf;
        // The next point of the shape's distribution to emit: the batch emitted since the last push to the solver.
        private int nextPoint;
        public int ActiveParticles { get; private set; }
        public float[] life => lifeBuf != null && lifeBuf.Length == NumParticles ? lifeBuf : (lifeBuf = new float[NumParticles]);
        // The solver's particle of each of the emitter's (its own slots at first, swapped as particles die).
        public int[] particleIndices
        {
            get
            {
                if (indicesBuf == null || indicesBuf.Length != NumParticles)
                {
                    indicesBuf = new int[NumParticles];
                    for (int i = 0; i < NumParticles; i++) indicesBuf[i] = i;
                }
                return indicesBuf;
            }
        }
        public Vector3[] principalRadii => radiiBuf != null && radiiBuf.Length == NumParticles ? radiiBuf : (radiiBuf = new Vector3[NumParticles]);

        // Emits the shape's next point (relative to the emitter) as a live particle of the solver: no lifespan, it lives until killed.
        public bool EmitParticle(float offset)
        {
            ObiSolver solver = GetComponentInParent<ObiSolver>();
            ObiEmitterShape shape = GetComponent<ObiEmitterShape>();
            if (solver == null || shape == null || nextPoint >= shape.distribution.Count || ActiveParticles >= Mathf.Min(NumParticles, solver.maxParticles))
            {
                return false;
            }

            ObiEmitterShape.DistributionPoint point = shape.distribution[nextPoint++];
            int particle = particleIndices[ActiveParticles];
            solver.positions[particle] = transform.position + point.position;
            solver.velocities[particle] = point.velocity;
            solver.particleToActor[particle] = new ObiSolver.ParticleInActor { indexInActor = ActiveParticles };
            life[ActiveParticles++] = float.PositiveInfinity;
            return true;
        }

        public void PushDataToSolver(ParticleData data)
        {
            nextPoint = 0;
        }

        // A killed particle (no life left) leaves: the last live one takes its slot.
        private void Update()
        {
            ObiSolver solver = GetComponentInParent<ObiSolver>();
            for (int i = ActiveParticles - 1; i >= 0; i--)
            {
                if (life[i] > 0f)
                {
                    continue;
                }

                int last = --ActiveParticles;
                (particleIndices[i], particleIndices[last]) = (particleIndices[last], particleIndices[i]);
                (life[i], life[last]) = (life[last], life[i]);
                (principalRadii[i], principalRadii[last]) = (principalRadii[last], principalRadii[i]);
                solver.particleToActor[particleIndices[i]] = new ObiSolver.ParticleInActor { indexInActor = i };
                solver.particleToActor[particleIndices[last]] = new ObiSolver.ParticleInActor { indexInActor = last };
                OnKillParticle?.Invoke(this, new ObiParticleEventArgs { index = i });
            }
        }
    }

    public abstract class ObiEmitterShape : MonoBehaviour
    {
        public struct DistributionPoint
        {
            public Vector3 position, velocity; public Color color;
            public DistributionPoint(Vector3 position, Vector3 velocity, Color color) { this.position = position; this.velocity = velocity; this.color = color; }
        }
        public ObiEmitter Emitter;
        public Color color = new Color(1, 1, 1, 1);
        public List<DistributionPoint> distribution = new List<DistributionPoint>();
    }

    public class ObiEmitterShapeBasic : ObiEmitterShape { }

    public class ObiInstancedParticleRenderer : MonoBehaviour
    {
        public Material material;
        public Mesh mesh;
    }

    public abstract class ObiShapeTracker { }
    public class ObiTerrainShapeTracker : ObiShapeTracker { public void UpdateHeightData() { } }

    public abstract class ObiColliderBase : MonoBehaviour
    {
        public static readonly Dictionary<int, Component> idToCollider = new Dictionary<int, Component>();
        public ObiCollisionMaterial CollisionMaterial;
        public ObiShapeTracker Tracker { get; protected set; }
        public void UpdateIfNeeded(object sender, EventArgs e) { }

        // While enabled, its object's collider is one that the solvers' particles hit.
        private void OnEnable()
        {
            Collider collider = GetComponent<Collider>();
            if (collider != null)
            {
                idToCollider[GetInstanceID()] = collider;
            }
        }

        private void OnDisable()
        {
            idToCollider.Remove(GetInstanceID());
        }
    }

    public class ObiCollider : ObiColliderBase
    {
        // A terrain's collider is tracked by the terrain shape tracker, whose height data the terrain updates.
        void Awake() { if (GetComponent<TerrainCollider>() != null) Tracker = new ObiTerrainShapeTracker(); }
    }
}

// Stand-in for Obi (particle fluids): solver, emitter and colliders keep their buffers; no particle is ever simulated or emitted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oni
{
    public struct Contact { public int particle; public int other; public float distance; }
}

namespace Obi
{
    [Flags] public enum ParticleData { NONE = 0, ACTIVE_STATUS = 1, ACTOR_ID = 2, POSITIONS = 4, ORIENTATIONS = 8, VELOCITIES = 16, INV_MASSES = 32, PHASES = 64, PRINCIPAL_RADII = 128, PHYSICAL = 0x3FC, ALL = ~0 }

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
        public int ActiveParticles => 0;
        public float[] life => lifeBuf != null && lifeBuf.Length == NumParticles ? lifeBuf : (lifeBuf = new float[NumParticles]);
        public int[] particleIndices => indicesBuf != null && indicesBuf.Length == NumParticles ? indicesBuf : (indicesBuf = new int[NumParticles]);
        public Vector3[] principalRadii => radiiBuf != null && radiiBuf.Length == NumParticles ? radiiBuf : (radiiBuf = new Vector3[NumParticles]);
        public bool EmitParticle(float offset) => false;
        public void PushDataToSolver(ParticleData data) { }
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
    }

    public class ObiCollider : ObiColliderBase
    {
        // A terrain's collider is tracked by the terrain shape tracker, whose height data the terrain updates.
        void Awake() { if (GetComponent<TerrainCollider>() != null) Tracker = new ObiTerrainShapeTracker(); }
    }
}

using System;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// An object that changes the deformable terrains at runtime. An eraser removes the terrain
    /// inside its sphere at the end of each frame (the manager cuts what it reports through
    /// OnTerrainCut); a compactor presses the ground where it touches it (the terrain handles its
    /// collisions, reading its Velocity).
    /// </summary>
    public class TerrainModifier : MonoBehaviour
    {
        public enum Type
        {
            ERASER,
            COMPACTOR
        }

        [SerializeField] private Type _type = Type.ERASER;

        /// <summary>
        /// Radius of the eraser's sphere, centred on this object.
        /// </summary>
        public float radius = 0.5f;

        /// <summary>
        /// Raised for each sample the eraser reaches: terrain, sample and the height (above the terrain) to cut it down to.
        /// </summary>
        public event Action<DeformableTerrain, int, int, float> OnTerrainCut;

        public Type ModifierType { get => _type; set => _type = value; }

        public Manager Manager { get; set; }

        public bool IsInitialized { get; set; }

        /// <summary>
        /// World velocity: the attached rigidbody's, else the movement over the last frame.
        /// </summary>
        public Vector3 Velocity
        {
            get
            {
                if (ObjectUtil.IsNotNull(_rigidbody))
                    return _rigidbody.velocity;
                return _velocity;
            }
        }

        private Rigidbody _rigidbody;
        private Vector3 _lastPosition;
        private Vector3 _velocity;

        void Awake()
        {
            _rigidbody = GetComponentInParent<Rigidbody>();
            _lastPosition = transform.position;
        }

        void Update()
        {
            if (Time.deltaTime > 0f)
                _velocity = (transform.position - _lastPosition) / Time.deltaTime;
            _lastPosition = transform.position;
        }

        /// <summary>
        /// Called by the manager once a frame, after the terrains' own work.
        /// </summary>
        public void EndOfFrameActions()
        {
            if (!IsInitialized || _type != Type.ERASER || ObjectUtil.IsNull(Manager) || !isActiveAndEnabled)
                return;

            Vector3 centre = transform.position;
            DeformableTerrain terrain = Manager.GetUnderneathTerrain(centre);
            if (ObjectUtil.IsNull(terrain))
                return;

            ref DeformableTerrain.SizeDataStruct size = ref terrain.SizeData;
            terrain.GetSampleFromPosition(centre.x, centre.z, out int sampleX, out int sampleZ, out _, out _);
            int reachX = Mathf.CeilToInt(radius / Mathf.Max(size.SampleSizeX, 1e-4f));
            int reachZ = Mathf.CeilToInt(radius / Mathf.Max(size.SampleSizeZ, 1e-4f));
            for (int x = Mathf.Max(sampleX - reachX, 0); x <= Mathf.Min(sampleX + reachX, size.NumSamplesX - 1); x++)
            {
                for (int z = Mathf.Max(sampleZ - reachZ, 0); z <= Mathf.Min(sampleZ + reachZ, size.NumSamplesZ - 1); z++)
                {
                    Vector3 sample = terrain.GetPositionFromSample(x, z, true);
                    float dx = sample.x - centre.x, dz = sample.z - centre.z;
                    float d2 = dx * dx + dz * dz;
                    if (d2 > radius * radius) continue;
                    float bottom = centre.y - Mathf.Sqrt(radius * radius - d2);
                    if (terrain.GetHeight(x, z, false, true) > bottom)
                        OnTerrainCut?.Invoke(terrain, x, z, Mathf.Max(bottom - terrain.transform.position.y, 0f));
                }
            }
        }
    }
}

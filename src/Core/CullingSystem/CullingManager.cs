using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.CullingSystem
{
    /// <summary>
    /// Runs the culling system of a scene: it gathers the scene's culling spheres and volumes, starts them
    /// with the shared change queue and occlusion settings, has every culling camera cull them,
    /// and runs a share of the queued culling changes each frame. Cameras that appear later
    /// register themselves; RestartCullingCameras starts all of them again.
    /// </summary>
    public class CullingManager : MonoBehaviour
    {
        public bool debug;
        public OcclusionSettings occlusionSettings = new OcclusionSettings();
        public float[] defaultCullingDistances = new float[] { 15, 30, 50, 100, 150, 200, 300 };
        public int changesPerFrame = 30;
        public int probesPerFrame = 1;

        private CullingQueue queue;
        private CullingSphere[] spheres = new CullingSphere[0];
        private readonly List<CullingCamera> cameras = new List<CullingCamera>();

        public bool IsCulling { get; private set; }
        public CullingQueue Queue => queue;
        public IReadOnlyList<CullingSphere> Spheres => spheres;
        public IReadOnlyList<CullingCamera> Cameras => cameras;

        public void InitializeCulling()
        {
            queue = new CullingQueue(changesPerFrame, probesPerFrame);
            spheres = FindObjectsOfType<CullingSphere>();
            foreach (CullingSphere sphere in spheres)
                sphere.Initialize(queue, occlusionSettings);
            foreach (CullingVolume volume in FindObjectsOfType<CullingVolume>())
                volume.Initialize(queue);
            IsCulling = true;
            RestartCullingCameras();
            if (debug)
                Debug.Log($"[Culling System] {spheres.Length} spheres, {cameras.Count} cameras");
        }

        public void FinalizeCulling()
        {
            foreach (CullingCamera cullingCamera in cameras)
            {
                if (cullingCamera != null)
                    cullingCamera.Release();
            }
            cameras.Clear();
            if (queue != null)
                queue.Clear();
            spheres = new CullingSphere[0];
            IsCulling = false;
        }

        /// <summary>
        /// Every active culling camera of the scene starts culling the spheres again.
        /// </summary>
        public void RestartCullingCameras()
        {
            if (!IsCulling)
                return;
            foreach (CullingCamera cullingCamera in cameras.Where(c => c != null))
                cullingCamera.Release();
            cameras.Clear();
            foreach (CullingCamera cullingCamera in FindObjectsOfType<CullingCamera>())
                Register(cullingCamera);
        }

        /// <summary>
        /// Has a camera cull the spheres (once).
        /// </summary>
        public void Register(CullingCamera cullingCamera)
        {
            if (!IsCulling || cullingCamera == null || cameras.Contains(cullingCamera))
                return;
            cameras.Add(cullingCamera);
            cullingCamera.Initialize(spheres, defaultCullingDistances);
        }

        private void Update()
        {
            if (!IsCulling)
                return;
            cameras.RemoveAll(c => c == null);
            queue.Process();
            if (debug && queue.Count > 0)
                Debug.Log($"[Culling System] {queue.Count} changes and {queue.ProbeCount} probes waiting");
        }

        private void OnDestroy()
        {
            FinalizeCulling();
        }
    }
}

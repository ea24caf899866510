using System.Linq;
using UnityEngine;

namespace Core.CullingSystem
{
    /// <summary>
    /// Culls the scene's culling spheres for the camera it sits on: a culling group of the spheres
    /// with one distance band per level tells, for each sphere, whether the camera sees it and at
    /// which level; the changes are collected as they come and handed to the spheres in Update.
    /// The level distances are the camera's own (Fixed), those of a distance asset (Scriptable), or
    /// the culling manager's defaults (None).
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class CullingCamera : MonoBehaviour
    {
        public enum OverrideDistance
        {
            None,
            Fixed,
            Scriptable
        }

        public OverrideDistance overrideMode = OverrideDistance.None;
        public float[] cullingDistances = new float[] { 15, 30, 50, 100, 150, 200, 300 };
        public TellaDor.Services.CullingDistance cullingDistanceScriptable;

        private Camera cullingCamera;
        private CullingGroup cullingGroup;
        private CullingSphere[] spheres = new CullingSphere[0];
        private readonly CullingEventStack events = new CullingEventStack(256);

        public bool IsCulling => cullingGroup != null;
        public Camera Camera => cullingCamera != null ? cullingCamera : (cullingCamera = GetComponent<Camera>());

        private void OnEnable()
        {
            var manager = FindObjectOfType<CullingManager>();
            if (manager != null && manager.IsCulling)
                manager.Register(this);
        }

        private void OnDisable()
        {
            Release();
        }

        /// <summary>
        /// The distances this camera uses; defaults stand for a camera with no override.
        /// </summary>
        public float[] Distances(float[] defaults)
        {
            if (overrideMode == OverrideDistance.Scriptable && cullingDistanceScriptable != null && cullingDistanceScriptable.cullingDistances != null)
                return cullingDistanceScriptable.cullingDistances;
            if (overrideMode == OverrideDistance.Fixed || defaults == null)
                return cullingDistances;
            return defaults;
        }

        /// <summary>
        /// Starts culling the spheres, and gives each its state for this camera right away.
        /// </summary>
        public void Initialize(CullingSphere[] cullingSpheres, float[] defaultDistances)
        {
            Release();
            spheres = cullingSpheres ?? new CullingSphere[0];
            cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = Camera;
            cullingGroup.SetBoundingSpheres(spheres.Select(s => new BoundingSphere(s.PackedSphere())).ToArray());
            cullingGroup.SetBoundingDistances(Distances(defaultDistances));
            cullingGroup.SetDistanceReferencePoint(transform);
            cullingGroup.onStateChanged = OnStateChanged;

            for (int i = 0; i < spheres.Length; i++)
            {
                if (spheres[i] != null)
                    spheres[i].OnStateChanged(Camera, cullingGroup.IsVisible(i), ToLodLevel(cullingGroup.GetDistance(i)));
            }
        }

        public void Release()
        {
            if (cullingGroup != null)
            {
                cullingGroup.Dispose();
                cullingGroup = null;
            }
            while (events.Any())
                events.Pop();
        }

        private void OnStateChanged(CullingGroupEvent sphereEvent)
        {
            if (events.IsFull())
                DispatchEvents();
            events.Push(Camera, sphereEvent);
        }

        private void Update()
        {
            DispatchEvents();
        }

        private void DispatchEvents()
        {
            while (events.Any())
            {
                CullingEvent cullingEvent = events.Pop();
                int index = cullingEvent.@event.index;
                if (index < 0 || index >= spheres.Length || spheres[index] == null)
                    continue;
                spheres[index].OnStateChanged(cullingEvent.camera, cullingEvent.@event.isVisible, ToLodLevel(cullingEvent.@event.currentDistance));
            }
        }

        /// <summary>
        /// Band i is level i; past the last band the sphere is out of range.
        /// </summary>
        private static LodLevel ToLodLevel(int distanceBand)
        {
            return distanceBand >= 0 && distanceBand <= (int)LodLevel.VeryFar ? (LodLevel)distanceBand : LodLevel.Invalid;
        }
    }
}

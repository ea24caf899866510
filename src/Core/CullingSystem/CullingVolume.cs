using System.Collections.Generic;
using Core.CullingSystem.Behaviours;
using UnityEngine;

namespace Core.CullingSystem
{
    /// <summary>
    /// A box of the scene (a tunnel, a building) whose behaviours switch on while a culling camera
    /// is inside it and off when none is, whatever the frustum says. How a camera counts as inside
    /// follows the precision: its centre, its centre on the ground plane, or its near-plane corners
    /// (all of them, or any of them, for the doubled check).
    /// </summary>
    public class CullingVolume : MonoBehaviour
    {
        [SerializeField] public List<BaseVolumeBehaviour> volumeBehaviours = new List<BaseVolumeBehaviour>();
        public VolumePrecision precision = VolumePrecision.Center;
        public Vector3 size = Vector3.one * 10f;
        [SerializeField] private float checkRate = 0.25f;

        private readonly VolumeStatus status = new VolumeStatus();
        private float nextCheck;
        private bool initialized;

        public VolumeStatus Status => status;

        /// <summary>
        /// The box in world space: a box collider on the object when it has one, else its size
        /// around its position.
        /// </summary>
        public Bounds WorldBounds
        {
            get
            {
                var box = GetComponent<BoxCollider>();
                // A box collider's bounds are already in world space. Otherwise size is scaled by
                // lossyScale around the position; the result is axis-aligned, so the object's
                // rotation does not turn the box.
                return box != null ? box.bounds : new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }

        /// <summary>
        /// Until this runs, Update does nothing. Null entries are dropped before the loop calls
        /// into each behaviour.
        /// </summary>
        public void Initialize(CullingQueue queue)
        {
            volumeBehaviours.RemoveAllNulls();
            foreach (var behaviour in volumeBehaviours)
            {
                behaviour.Initialize(queue);
                // SetInside only calls behaviours when the flag changes, so the starting off state
                // is set here directly.
                behaviour.OnSetOutsideBehaviour();
                behaviour.OnSetInvisibleBehaviour();
            }
            initialized = true;
        }

        private void Update()
        {
            // Checks run at most once per checkRate seconds, not every frame. The default 0.25
            // gives four checks a second.
            if (!initialized || Time.time < nextCheck)
                return;
            nextCheck = Time.time + checkRate;
            bool inside = false;
            // One culling camera inside is enough, so the search stops at the first one found.
            foreach (CullingCamera cullingCamera in FindObjectsOfType<CullingCamera>())
            {
                if (cullingCamera.IsCulling && IsInside(cullingCamera.Camera))
                {
                    inside = true;
                    break;
                }
            }
            SetInside(inside);
        }

        /// <summary>
        /// A null camera is never inside. The box edges count as inside.
        /// </summary>
        public bool IsInside(Camera camera)
        {
            if (camera == null)
                return false;
            Bounds bounds = WorldBounds;
            Vector3 position = camera.transform.position;
            switch (precision)
            {
                // Height is ignored, so a camera above or below the box still counts while its x
                // and z fall within it.
                case VolumePrecision.CenterXZ:
                    return position.x >= bounds.min.x && position.x <= bounds.max.x && position.z >= bounds.min.z && position.z <= bounds.max.z;
                case VolumePrecision.Full:
                case VolumePrecision.DobleFull:
                    int cornersInside = 0;
                    Vector3[] corners = NearPlaneCorners(camera);
                    foreach (Vector3 corner in corners)
                    {
                        if (bounds.Contains(corner))
                            cornersInside++;
                    }
                    // Full needs all four corners inside the box; DobleFull needs any one of them.
                    return precision == VolumePrecision.Full ? cornersInside == corners.Length : cornersInside > 0;
                default:
                    return bounds.Contains(position);
            }
        }

        /// <summary>
        /// Behaviours are called only when the state flips. Going inside calls inside, then
        /// visible; going outside calls outside, then invisible.
        /// </summary>
        private void SetInside(bool inside)
        {
            if (inside == status.isInsideVolume)
                return;
            status.isInsideVolume = inside;
            foreach (var behaviour in volumeBehaviours)
            {
                if (behaviour == null)
                    continue;
                if (inside)
                {
                    behaviour.OnSetInsideBehaviour();
                    behaviour.OnSetVisibleBehaviour();
                }
                else
                {
                    behaviour.OnSetOutsideBehaviour();
                    behaviour.OnSetInvisibleBehaviour();
                }
            }
        }

        /// <summary>
        /// Corners of the near clip plane from the vertical field of view. For example, 60° and a
        /// near plane of 0.3 give a half height of tan 30° × 0.3 ≈ 0.173; an aspect of 16/9 then
        /// gives a half width of ≈ 0.308.
        /// </summary>
        private static Vector3[] NearPlaneCorners(Camera camera)
        {
            Transform t = camera.transform;
            float near = camera.nearClipPlane;
            float halfHeight = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * near;
            float halfWidth = halfHeight * camera.aspect;
            Vector3 centre = t.position + t.forward * near;
            return new[]
            {
                centre + t.up * halfHeight - t.right * halfWidth,
                centre + t.up * halfHeight + t.right * halfWidth,
                centre - t.up * halfHeight - t.right * halfWidth,
                centre - t.up * halfHeight + t.right * halfWidth
            };
        }

        private void OnDestroy()
        {
            foreach (var behaviour in volumeBehaviours)
            {
                if (behaviour != null)
                    behaviour.Destroy();
            }
        }
    }
}

/*
 * Combines per-camera reports into one visibility and LOD state for a group of culling behaviours,
 * then applies it to them. OnStateChanged stores each camera's report, recombines all entries into
 * currentCullingStatus and then drives the behaviours. When occludable, a coroutine periodically
 * linecasts from each frustum-visible camera and recombines only when a result changed. Initialize
 * must run first: it hands the queue to the behaviours, hides them, and stores the occlusion
 * settings the coroutine reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.CullingSystem.Behaviours;
using UnityEngine;

namespace Core.CullingSystem
{
    public class CullingSphere : MonoBehaviour, IOccludable
    {
        /// <summary>
        /// Initialize logs a warning for each null entry and then removes it.
        /// </summary>
        [SerializeField] public List<BaseCullingBehaviour> cullingBehaviours = new List<BaseCullingBehaviour>();
        [SerializeField] private bool occludable;
        /// <summary>
        /// Cameras farther away than this count as occluded without a linecast.
        /// </summary>
        [SerializeField] private float occludableDistance;
        public float radius;
        
        private CullingStatus currentCullingStatus = new CullingStatus();
        /// <summary>
        /// Holds one entry per camera that has reported. Entries are replaced but not removed,
        /// except when OnDestroy clears the dictionary.
        /// </summary>
        private Dictionary<Camera, CullingStatus> cameraCullingStatus = new Dictionary<Camera, CullingStatus>();
        private OcclusionSettings ocSettings;
        
        #region Properties
        public bool Occludable
        {
            get { return occludable; }
            set { occludable = value; }
        }
        public float OccludableDistance
        {
            get { return occludableDistance; }
            set { occludableDistance = value; }
        }
        public CullingStatus CurrentCullingStatus => currentCullingStatus;
        #endregion

        public Vector4 PackedSphere()
        {
            // Packs the world position into xyz and the radius into w; the radius is not scaled by
            // the transform.
            return new Vector4(transform.position.x, transform.position.y, transform.position.z, radius);
        }

        public void Initialize(CullingQueue queue, OcclusionSettings ocSettings)
        {
            this.ocSettings = ocSettings;
            foreach (var item in cullingBehaviours)
            {
                if (item == null)
                {
                    Debug.LogWarning("[Culling System] Null Behaviour At " + this.name + " On " + this.gameObject.scene.name);
                    continue;
                }
                
                item.Initialize(queue);
                // Calls the hook directly rather than OnSetInvisibleBehaviour. IsVisible therefore
                // stays false, and the first visible update calls OnSetVisibleBehaviour.
                item.SetInvisibleBehaviour();
            }
            // Nulls are removed after the loop because removing them inside the foreach would
            // throw.
            cullingBehaviours.RemoveAllNulls();

            if (occludable)
            {
                // The coroutine reads ocSettings, so it starts only after that field is set.
                StartCoroutine(CheckOcclusion());
            }
        }

        public void OnStateChanged(Camera camera, bool isVisible, LodLevel currentDistance)
        {
            // The new entry's isOccluded starts false, so a fresh report clears that camera's
            // occlusion until the next periodic check.
            UpdateCameraCullingStatus(camera, isVisible, currentDistance);
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            UpdateSphereCullingStatus();
            // The status is combined first because the behaviour update reads
            // currentCullingStatus.
            UpdateCullingBehaviours();
        }

        #region Update Culling Status

        private void UpdateCameraCullingStatus(Camera camera, bool isVisible, LodLevel currentDistance)
        {
            cameraCullingStatus[camera] = new CullingStatus(isVisible, currentDistance);
        }

        /// <summary>
        /// Combines all cameras: visible if any camera says so, occluded only if every frustum-visible
        /// camera is occluded, and the LOD is the
        /// closest among frustum-visible cameras. Example: cameras at Mid (visible) and VeryNear
        /// (not visible) give Mid. With no visible camera the LOD stays Invalid.
        /// </summary>
        private void UpdateSphereCullingStatus()
        {
            currentCullingStatus.isFrustumVisible = false;
            currentCullingStatus.isOccluded = false;
            currentCullingStatus.lodLevel = LodLevel.Invalid;
            foreach (var item in cameraCullingStatus.Values)
            {
                currentCullingStatus.isFrustumVisible |= item.isFrustumVisible;
                currentCullingStatus.lodLevel = CullingUtils.GetCloser(currentCullingStatus.lodLevel, item.isFrustumVisible ? item.lodLevel : LodLevel.Invalid);
            }
            // The sphere counts as occluded only when no frustum-visible camera sees it clearly.
            currentCullingStatus.isOccluded = currentCullingStatus.isFrustumVisible
                && !cameraCullingStatus.Values.Any(c => c.isFrustumVisible && !c.isOccluded);
        }

        #endregion

        #region Occlusion Handling

        private IEnumerator CheckOcclusion()
        {
            bool changed = false;
            // Reused wait object for the one-second polling while occlusion is switched off.
            var noOccludingWait = new WaitForSeconds(1.0f);
            for (;;)
            {
                if (!ocSettings.doOcclusion)
                {
                    yield return noOccludingWait;
                    continue;
                }

                // A new wait is built on each pass, so a changed occlusionRate takes effect on the
                // next pass.
                yield return new WaitForSeconds(ocSettings.occlusionRate);
                changed = false;
                // Only a field of each stored status changes, not the dictionary itself, so
                // enumerating Keys is allowed.
                foreach (var camera in cameraCullingStatus.Keys)
                {
                    // Cameras that don't see the sphere keep their old occlusion flag, which the
                    // combine step ignores for them.
                    if(cameraCullingStatus[camera].isFrustumVisible)
                    {
                        var last = cameraCullingStatus[camera].isOccluded;
                        var cameraPosition = camera.transform.position;
                        cameraCullingStatus[camera].isOccluded = IsOccluded(cameraPosition);
                        changed = changed || last != cameraCullingStatus[camera].isOccluded;
                    }
                }
                // Skipping unchanged passes avoids re-running every behaviour's distance hook.
                if(changed)
                {
                    UpdateStatus();
                }
            }
        }

        private bool IsOccluded(Vector3 camera)
        {
            // Example: with occludableDistance 40, a camera 55 units away counts as occluded
            // without casting.
            if (Mathf.Abs(Vector3.Distance(camera, transform.position)) > occludableDistance)
            {
                return true;
            }
            // Any non-trigger collider on occludingMask between the camera and the sphere's centre
            // occludes it, including the object's own colliders if they are on that mask.
            return Physics.Linecast(camera, transform.position, ocSettings.occludingMask, QueryTriggerInteraction.Ignore);
        }

        #endregion

        #region Apply Culling Status

        private void UpdateCullingBehaviours()
        {
            if (!currentCullingStatus.IsVisible())
            {
                // Only behaviours that are currently visible get the call, so repeated invisible
                // updates don't repeat the hook.
                foreach (var item in cullingBehaviours)
                    if (item.IsVisible)
                        item.OnSetInvisibleBehaviour();
                return;
            }
                

            // Newly visible behaviours get their visible hook before the distance hook below.
            foreach (var item in cullingBehaviours)
                if (!item.IsVisible)
                    item.OnSetVisibleBehaviour();
            
            // Unlike the visibility hooks, the distance hook runs on every behaviour at every
            // visible update, even when the level has not changed.
            switch (currentCullingStatus.lodLevel)
            {
                case LodLevel.VeryNear:
                    cullingBehaviours.ForEach((c) => c.SetVeryNearDistanceBehaviour());
                    break;
                case LodLevel.Near:
                    cullingBehaviours.ForEach((c) => c.SetNearDistanceBehaviour());
                    break;
                case LodLevel.MidNear:
                    cullingBehaviours.ForEach((c) => c.SetMidNearDistanceBehaviour());
                    break;
                case LodLevel.Mid:
                    cullingBehaviours.ForEach((c) => c.SetMidDistanceBehaviour());
                    break;
                case LodLevel.MidFar:
                    cullingBehaviours.ForEach((c) => c.SetMidFarDistanceBehaviour());
                    break;
                case LodLevel.Far:
                    cullingBehaviours.ForEach((c) => c.SetFarDistanceBehaviour());
                    break;
                case LodLevel.VeryFar:
                    cullingBehaviours.ForEach((c) => c.SetVeryFarDistanceBehaviour());
                    break;
                // Reached for Invalid or any other level. It calls the hook directly, so IsVisible
                // stays true.
                default:
                    cullingBehaviours.ForEach((c) => c.SetInvisibleBehaviour());
                    break;
            }
        }
        #endregion

        #region Scene Management
        
        public List<GameObject> GetGameObjects()
        {
            var result = new List<GameObject>();
            // Drops null entries first so gameObject is never read from them.
            cullingBehaviours.RemoveAllNulls();
            foreach (var item in cullingBehaviours)
            {
                // Several behaviours on one GameObject add it only once, and the list keeps the
                // order of first appearance.
                if (!result.Contains(item.gameObject))
                {
                    result.Add(item.gameObject);
                }
            }
            return result;
        }

        #endregion

        private void OnDestroy()
        {
            cameraCullingStatus.Clear();
            cameraCullingStatus = null;
            // Gives each behaviour its Destroy hook when the sphere goes away.
            foreach (var item in cullingBehaviours)
            {
                item.Destroy();
            }
        }
    }
}

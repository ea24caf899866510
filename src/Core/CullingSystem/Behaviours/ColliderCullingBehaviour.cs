/*
 * Turns every Collider under this object on or off by LOD level. Initialize collects the colliders
 * once. Each distance hook enables them only when its level's enum value is at most
 * maxVisibleDistance's, and invisibility disables them all.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    [Serializable]
    public class ColliderCullingBehaviour : BaseCullingBehaviour
    {
        [SerializeField] public List<Collider> colliders = new List<Collider>();

        protected override void Initialize()
        {
            // Runs once from the sphere's Initialize. GetComponentsInChildren includes this
            // object's own colliders but skips inactive children, and colliders added later are
            // not picked up.
            FindColliders();
        }

        public override void SetInvisibleBehaviour()
        {
            EnableColliders(false);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, maxVisibleDistance));
        }

        public override void SetNearDistanceBehaviour()
        {
            // With the default maxVisibleDistance of Near this hook turns the colliders on; levels
            // whose enum value exceeds Near's turn them off.
            EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.Near, maxVisibleDistance));
        }

        public override void SetMidNearDistanceBehaviour()
        {
            EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.MidNear, maxVisibleDistance));
        }

        public override void SetMidDistanceBehaviour()
        {
            EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.Mid, maxVisibleDistance));
        }

        public override void SetMidFarDistanceBehaviour()
        {
            EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, maxVisibleDistance));
        }

        public override void SetFarDistanceBehaviour()
        {
            EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.Far, maxVisibleDistance));
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, maxVisibleDistance));
        }

        private void FindColliders()
        {
            // Clearing first stops a list filled in the inspector from holding duplicates of the
            // found colliders.
            colliders.Clear();
            colliders.AddRange(GetComponentsInChildren<Collider>());
        }

        private void EnableColliders(bool enable)
        {
            // Only the first collider's state is checked, so the whole list is treated as switched
            // together; an empty list does nothing.
            if (!HasToUpdate(enable)) return;
            foreach (var col in colliders)
            {
                col.enabled = enable;
            }
        }

        private bool HasToUpdate(bool newState)
        {
            return colliders.Count > 0 && colliders[0].enabled != newState;
        }
    }
}

/*
 * Activates or deactivates this whole GameObject by LOD level. A distance hook keeps it active
 * only when its level's enum value is at most maxVisibleDistance's, and invisibility deactivates
 * it.
 */
using Core;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    public class DeactiveGameObjectCullingBehaviour : BaseCullingBehaviour
    {
        public override void SetInvisibleBehaviour()
        {
            // Deactivating the object stops its own coroutines and Update calls, but the sphere
            // still calls these public hooks directly.
            gameObject.SetActive(false);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, maxVisibleDistance));
        }

        public override void SetNearDistanceBehaviour()
        {
            // Each hook sets the state outright, so repeated updates at the same level just repeat
            // the same SetActive value.
            gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.Near, maxVisibleDistance));
        }

        public override void SetMidNearDistanceBehaviour()
        {
            gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.MidNear, maxVisibleDistance));
        }

        public override void SetMidDistanceBehaviour()
        {
            gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.Mid, maxVisibleDistance));
        }

        public override void SetMidFarDistanceBehaviour()
        {
            gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, maxVisibleDistance));
        }

        public override void SetFarDistanceBehaviour()
        {
            gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.Far, maxVisibleDistance));
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, maxVisibleDistance));
        }
    }
}

/*
 * Toggles shadow casting of the first Terrain in this object or its children by distance level
 * against maxVisibleDistance, and turns it off when invisible. Each callback writes castShadows
 * directly, with no check of the current value and no use of the queue.
 */
using UnityEngine;
namespace Core.CullingSystem.Behaviours
{
    public class TerrainShadowsCullingBehaviour : BaseCullingBehaviour
    {

        public Terrain terrain;

        protected override void Initialize()
        {
            // The found terrain replaces any inspector assignment; with no Terrain in the
            // hierarchy, the result is null.
            terrain = GetComponentInChildren<Terrain>();
        }

        public override void SetInvisibleBehaviour()
        {
            SetShadows(false);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            // Example: when IsCloserOrEqual(VeryNear, maxVisibleDistance) is false, the terrain
            // stops casting shadows even though it stays drawn.
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, this.maxVisibleDistance));
        }

        public override void SetNearDistanceBehaviour()
        {
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.Near, this.maxVisibleDistance));
        }

        public override void SetMidNearDistanceBehaviour()
        {
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.MidNear, this.maxVisibleDistance));
        }

        public override void SetMidDistanceBehaviour()
        {
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.Mid, this.maxVisibleDistance));

        }

        public override void SetMidFarDistanceBehaviour()
        {
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, this.maxVisibleDistance));
        }

        public override void SetFarDistanceBehaviour()
        {
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.Far, this.maxVisibleDistance));
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, this.maxVisibleDistance));
        }

        private void SetShadows(bool set)
        {
            terrain.castShadows = set;
        }

    }
}

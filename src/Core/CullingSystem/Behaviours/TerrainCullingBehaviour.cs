/*
 * Toggles drawing of the heightmap of the first Terrain in this object or its children, by
 * distance level against maxVisibleDistance. The heightmap is turned off when invisible. The flag
 * is written on every callback, with no check of its current value and no queue.
 */
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    public class TerrainCullingBehaviour : BaseCullingBehaviour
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
            Draw(false);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            // Example: when IsCloserOrEqual(VeryNear, maxVisibleDistance) is true, the heightmap
            // is drawn; otherwise it is hidden.
            Draw(CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, this.maxVisibleDistance));
        }

        public override void SetNearDistanceBehaviour()
        {
            Draw(CullingUtils.IsCloserOrEqual(LodLevel.Near, this.maxVisibleDistance));
        }

        public override void SetMidNearDistanceBehaviour()
        {
            Draw(CullingUtils.IsCloserOrEqual(LodLevel.MidNear, this.maxVisibleDistance));
        }

        public override void SetMidDistanceBehaviour()
        {
            Draw(CullingUtils.IsCloserOrEqual(LodLevel.Mid, this.maxVisibleDistance));

        }

        public override void SetMidFarDistanceBehaviour()
        {
            Draw(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, this.maxVisibleDistance));
        }

        public override void SetFarDistanceBehaviour()
        {
            Draw(CullingUtils.IsCloserOrEqual(LodLevel.Far, this.maxVisibleDistance));
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            Draw(CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, this.maxVisibleDistance));
        }

        private void Draw(bool set)
        {
            terrain.drawHeightmap = set;
        }


    }
}

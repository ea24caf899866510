/*
 * Collects the child renderers that cast shadows in any mode when Initialize runs, then switches
 * their casting On or Off by distance against maxVisibleDistance, and Off when invisible.
 * Renderers that started with Off are never touched. Switching back uses On, so an earlier
 * TwoSided or ShadowsOnly mode is not restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Core.CullingSystem.Behaviours{
	public class ShadowsCullingBehaviour: BaseCullingBehaviour {
		
        public List<Renderer> renderers = new List<Renderer>();

        protected override void Initialize()
        {
            // A new list replaces any renderers assigned in the inspector.
            renderers = new List<Renderer>();
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                if (!r.shadowCastingMode.Equals(UnityEngine.Rendering.ShadowCastingMode.Off))
                {
                    renderers.Add(r);
                }
            }
        }

		public override void SetInvisibleBehaviour()
		{
			SetShadows (false);
		}

        public override void SetVeryNearDistanceBehaviour()
		{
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

		public override void SetMidDistanceBehaviour ()
		{
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.Mid, this.maxVisibleDistance));

		}

		public override void SetMidFarDistanceBehaviour ()
		{
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, this.maxVisibleDistance));
		}

		public override void SetFarDistanceBehaviour ()
		{
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.Far, this.maxVisibleDistance));
		}

		public override void SetVeryFarDistanceBehaviour ()
		{
            SetShadows(CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, this.maxVisibleDistance));
		}

		private void SetShadows(bool set)
		{
			if(!HasToUpdate(set)) return;

			foreach (var renderer in renderers)
			{
				// Every collected renderer gets the same mode.
				renderer.shadowCastingMode = set?UnityEngine.Rendering.ShadowCastingMode.On:UnityEngine.Rendering.ShadowCastingMode.Off;
			}
		}

        private bool HasToUpdate(bool newState)
        {
            // The first renderer is the sample, and any mode other than Off counts as on. Example:
            // if it is TwoSided, newState true gives no update, while false sets every renderer
            // Off. With an empty list, nothing ever changes.
            return renderers.Count > 0 && (renderers[0].shadowCastingMode != UnityEngine.Rendering.ShadowCastingMode.Off) != newState;
        }
	}
}

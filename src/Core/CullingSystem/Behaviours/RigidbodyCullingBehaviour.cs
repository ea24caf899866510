/*
 * Makes the Rigidbody on this GameObject kinematic whenever the current level is farther than
 * maxVisibleDistance, and non-kinematic otherwise, so it is simulated only within range.
 * SetInvisibleBehaviour is not overridden here, so visibility changes alone leave the body's state
 * as it is.
 */
using UnityEngine;
namespace Core.CullingSystem.Behaviours{
	public class RigidbodyCullingBehaviour: BaseCullingBehaviour {
		
        private Rigidbody _myRigidbody;

        protected override void Initialize()
        {
            // Only the same GameObject is searched, not its children.
            _myRigidbody = GetComponent<Rigidbody>();
        }

        public override void SetVeryNearDistanceBehaviour()
		{
			// Example: if IsCloserOrEqual(VeryNear, maxVisibleDistance) is true, isKinematic
			// becomes false and the body simulates; if it is false, the body is frozen as
			// kinematic. The property is written on every callback.
			_myRigidbody.isKinematic = !CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, this.maxVisibleDistance);
		}

		public override void SetNearDistanceBehaviour()
		{
            _myRigidbody.isKinematic = !CullingUtils.IsCloserOrEqual (LodLevel.Near, this.maxVisibleDistance);
		}

		public override void SetMidNearDistanceBehaviour()
		{
            _myRigidbody.isKinematic = !CullingUtils.IsCloserOrEqual (LodLevel.MidNear, this.maxVisibleDistance);
		}

		public override void SetMidDistanceBehaviour ()
		{
            _myRigidbody.isKinematic = !CullingUtils.IsCloserOrEqual (LodLevel.Mid, this.maxVisibleDistance);
		}

		public override void SetMidFarDistanceBehaviour ()
		{
            _myRigidbody.isKinematic = !CullingUtils.IsCloserOrEqual (LodLevel.MidFar, this.maxVisibleDistance);
		}

		public override void SetFarDistanceBehaviour ()
		{
            _myRigidbody.isKinematic = !CullingUtils.IsCloserOrEqual (LodLevel.Far, this.maxVisibleDistance);
		}

		public override void SetVeryFarDistanceBehaviour ()
		{
            _myRigidbody.isKinematic = !CullingUtils.IsCloserOrEqual (LodLevel.VeryFar, this.maxVisibleDistance);
		}


	}
}

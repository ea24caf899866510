/*
 * Tracks whether the serialized ramp collider is touching something: on enter it records the other
 * collider, it clears the flag only when that same collider exits, and Reset clears both by hand.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class RampCollider : MonoBehaviour
    {
        public Transform RampTransform
        {
            get { return rampCollider.transform; }
        }

        public bool IsColliding { get; private set; } = false;

        [SerializeField]
        private Collider rampCollider;

        private Collider collidingWith;

        public void Reset()
        {
            IsColliding = false;
            collidingWith = null;
        }

        private void OnCollisionEnter(Collision collisionInfo)
        {
            foreach (var c in collisionInfo.contacts)
            {
                // Only contacts on rampCollider itself count, so hits on other colliders that
                // report to this component leave the flag unchanged.
                if (c.thisCollider == rampCollider)
                {
                    IsColliding = true;
                    collidingWith = collisionInfo.collider;
                    return;
                }
            }
        }

        private void OnCollisionExit(Collision collisionInfo)
        {
            if (IsColliding && collisionInfo.collider == collidingWith)
            {
                collidingWith = null;
                IsColliding = false;
            }
        }
    }
}

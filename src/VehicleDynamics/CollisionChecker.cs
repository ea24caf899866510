using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class CollisionChecker : MonoBehaviour
    {
        public Vector3 CollisionPoint { get; private set; }
        public Vector3 CollisionNormal { get; private set; }

        private bool mustCheckCollisions;
        private int collisionCount;
        // I track this because the behaviour of the stay method is not the same as expected
        private int lastCollisionCount;

        public event Action OnCollision;

        /// <summary>
        /// Unity runs FixedUpdate before the physics step's collision callbacks. Points summed
        /// after a reset are therefore only averaged one step later, and only if the count stayed
        /// the same.
        /// </summary>
        private void FixedUpdate()
        {
            // this is a bit odd, I reset last frame collision results if there has been a contact change this frame
            // this is a poor way of making sure we got all the data referencing every contact point, but it seems to work
            // for an arbitrary world and an arbitrary test with cylinders test
            if (lastCollisionCount != collisionCount)
            {
                ResetContacts();
                mustCheckCollisions = true;
                lastCollisionCount = collisionCount;
            }
            else if (mustCheckCollisions)
            {
                if (collisionCount > 0)
                {
                    // Averages over touching colliders. Mean points (0,0,2) and (0,0,4) give
                    // (0,0,3). The normal is left unnormalised, so opposing normals shorten it.
                    CollisionPoint /= collisionCount;
                    CollisionNormal /= collisionCount;
                }

                OnCollision?.Invoke();
                mustCheckCollisions = false;
            }

            // Rebuilt every step, because OnCollisionStay runs once per collider still touching.
            collisionCount = 0;
        }

        private void OnCollisionStay(Collision collision)
        {
            if (mustCheckCollisions)
            {
                Vector3 contactPoints = Vector3.zero;
                for (int i = 0; i < collision.contactCount; i++)
                {
                    // Each collider adds one averaged point, so colliders weigh equally whatever
                    // their contact counts.
                    contactPoints += collision.GetContact(i).point;
                }
                contactPoints /= collision.contactCount;

                CollisionPoint += contactPoints;
                CollisionNormal += collision.contacts[0].normal;
            }

            collisionCount++;
        }

        private void ResetContacts()
        {
            CollisionPoint = Vector3.zero;
            CollisionNormal = Vector3.zero;
        }

        private void OnDisable()
        {
            // Clears the count so re-enabling starts from no contacts.
            collisionCount = 0;
            ResetContacts();
        }

        public delegate void CollisionData(Vector3 collisionDirection);
    }

}

/*
 * Attaches a separate rigidbody to the nearest parent rigidbody with a FixedJoint, placing the
 * connection at localPosition in parent space. Init runs on every enable and adds the rigidbody
 * and joint only once. Update writes the anchors and mass to the joint and body every frame, so
 * inspector edits apply at runtime. Gizmos draw both anchor points.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class ExperimentalCargo : MonoBehaviour
    {
        FixedJoint joint;
        public Vector3 localPosition;
        public Vector3 anchor;
        /// <summary>
        /// Default mass; SetMass keeps it at or above 0.0001.
        /// </summary>
        public float mass = 1000.0f;

        Rigidbody parentRb;
        Rigidbody rb;

        private void OnEnable()
        {
            Init();
        }

        public void Init()
        {
            if (rb == null)
            {
                // GetComponentInParent also searches this GameObject, so looking before the own
                // Rigidbody is added avoids finding that body.
                parentRb = GetComponentInParent<Rigidbody>();

                rb = gameObject.AddComponent<Rigidbody>();
            }
            // Runtime-added parts are kept out of saved scenes and made read-only in the
            // inspector.
            rb.hideFlags = HideFlags.DontSaveInEditor | HideFlags.NotEditable;
            SetMass(mass);

            if (joint == null)
                joint = gameObject.AddComponent<FixedJoint>();
            joint.hideFlags = HideFlags.DontSaveInEditor | HideFlags.NotEditable;
            // Automatic anchor configuration is off, so the connectedAnchor written here is kept.
            joint.autoConfigureConnectedAnchor = false;
            joint.anchor = Vector3.zero;

            SetLocalPosition(localPosition);

            joint.connectedBody = parentRb;
        }

        public void SetMass(float m)
        {
            // Rigidbody mass must be positive, so zero or negative requests become 0.0001.
            m = Mathf.Max(0.0001f, m);
            mass = m;
            rb.mass = m;
        }

        private void Update()
        {
            // Reapplies the fields each frame, so direct field edits reach the joint and body.
            joint.connectedAnchor = localPosition;
            joint.anchor = anchor;
            rb.mass = mass;
        } 

        public void SetLocalPosition(Vector3 localPosition)
        {
            this.localPosition = localPosition;
            joint.connectedAnchor = localPosition;
        }

        private void OnDrawGizmos()
        {
            if (parentRb == null)
                return;
            // The connected anchor is drawn in the parent's space and the own anchor in this
            // object's space.
            Gizmos.matrix = parentRb.transform.localToWorldMatrix;
            Gizmos.DrawSphere(localPosition, 0.1f);

            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawSphere(anchor, 0.1f);
        }
    }
}

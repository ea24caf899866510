/*
 * Models bucket cargo as its own rigidbody fixed by a FixedJoint to the nearest parent rigidbody.
 * Init runs once: it adds the body and joint, places the cargo at the middle position, finds the
 * VehicleBase above, removes any VariableCargo under it and finally connects the joint. SetMass
 * writes through to the body, and SetLocalPosition moves the transform and recomputes both joint
 * anchors.
 */
using System;
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Utility;

namespace VehicleDynamics
{
    public class SolidCargo : BaseSolidCargo
    {
        [Header("Joint Settings")]
        public Vector3 localPosition;
        FixedJoint joint;

        public override float Mass {
            get {
                return mass;
            }
        }

        public override Cargo.Type CargoType {
            get {
                return Cargo.Type.Bucket;
            }
        }

        public override Vector3 LocalPosition {
            get {
                return localPosition;
            }
        }

        public Rigidbody ConnectedBody {
            get {
                return joint.connectedBody;
            }
        }

        Rigidbody rb;
        VehicleBase vehicle;
        bool hasInit;

        public override Rigidbody CargoBody {
            get {
                return rb;
            }
        }

        public override void Init(VehicleBase vehicleBase) {
            if (hasInit) {
                return;
            }

            // Looked up before the own body is added, because GetComponentInParent also checks
            // this GameObject.
            Rigidbody parentRb = GetComponentInParent<Rigidbody>();

            rb = gameObject.AddComponent<Rigidbody>();
            rb.hideFlags = HideFlags.DontSaveInEditor | HideFlags.NotEditable;
            // Runs after rb exists, because SetMass writes rb.mass.
            SetMass(mass);
            
            joint = gameObject.AddComponent<FixedJoint>();
            joint.hideFlags = HideFlags.DontSaveInEditor | HideFlags.NotEditable;
            // Automatic anchor setup is off, so SetLocalPosition's anchors are kept.
            joint.autoConfigureConnectedAnchor = false;
            joint.anchor = Vector3.zero;

            // Init always starts the cargo at the middle value, overwriting any inspector
            // localPosition.
            localPosition = middle;
            SetLocalPosition(localPosition);

            vehicle = GetComponentInParent<VehicleBase>();

            DestroyVPSolidCargo();

            joint.connectedBody = parentRb;
            
            hasInit = true;
        }

        public override void SetMass(float m) {
            // The lower bound keeps the Rigidbody mass positive; e.g. a request of 0 becomes
            // 0.0001.
            mass = Mathf.Clamp(m, 0.0001f, payload);
            rb.mass = mass;
        }

        /// <summary>
        /// Splits the offset between the two anchors. The connected anchor takes only z, and the
        /// own anchor takes -x, -y and 0. For example, (0.5, 1, -2) gives a connected anchor of (0,
        /// 0, -2) and an anchor of (-0.5, -1, 0).
        /// </summary>
        public override void SetLocalPosition(Vector3 localPosition) {
            this.localPosition = localPosition;
            transform.localPosition = localPosition;
            joint.connectedAnchor = Vector3.forward * localPosition.z;

            var anchor = localPosition;
            anchor.z = 0;
            anchor.x *= -1;
            anchor.y *= -1;
            joint.anchor = anchor;
        }

        private void DestroyVPSolidCargo() {
            // Searches the vehicle's children for a VariableCargo and removes only that component,
            // not its GameObject.
            var vpCargo = vehicle.GetComponentInChildren<VariableCargo>();

            if(vpCargo != null) {
                Destroy(vpCargo);
            }
        }
    }
}

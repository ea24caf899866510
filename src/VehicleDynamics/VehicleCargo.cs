/*
 * Represents cargo as extra mass on the vehicle's own rigidbody rather than as a separate body.
 * Init caches the base mass, the original centre-of-mass position and the inertia tensor once, and
 * removes any VPSolidCargo object. SetMass adds the cargo mass to the base, and SetLocalPosition
 * moves the centre of mass toward the cargo by its share of the total mass, then rescales the
 * inertia. SetMass should come before SetLocalPosition, because the centre-of-mass shift uses the
 * current mass.
 */
using System;
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Utility;

namespace VehicleDynamics
{
	public class VehicleCargo : BaseSolidCargo
    {
        VehicleBase _vehicleBase;
        [SerializeField]
        Transform com;

        Rigidbody parentRb;

        /// <summary>
        /// The vehicle mass without cargo, the baseline for every later SetMass.
        /// </summary>
        float baseMass;
        Vector3 vehicleCoMOriginal;
        Vector3 inertiaTensorOriginal;
        Quaternion inertiaTensorRotationOriginal;

        bool hasInit;

        #region DefaultOverrides
        public override Vector3 LocalPosition {
            get {
                return transform.localPosition;
            }
        }

        public override float Mass {
            get {
                return mass;
            }
        }

        public override Cargo.Type CargoType {
            get {
                return Cargo.Type.Vehicle;
            }
        }

        public override void Init(VehicleBase vehicleBase) {
            if (hasInit) {
                return;
            }

            _vehicleBase = vehicleBase;

            parentRb = _vehicleBase.GetComponent<Rigidbody>();
            baseMass = parentRb.mass;
            // The vehicle's centre-of-mass transform is moved directly by SetLocalPosition.
            com = _vehicleBase.centerOfMass;
            vehicleCoMOriginal = com.localPosition;

            CacheInertiaTensor();
            DestroyVPSolidCargo();

            hasInit = true;
        }

        private void CacheInertiaTensor() {
            // isKinematic is cleared around ResetInertiaTensor and then restored, so the rigidbody
            // keeps its original kinematic state.
            var isKinematicCached = parentRb.isKinematic;

            parentRb.isKinematic = false;
            parentRb.ResetInertiaTensor();

            inertiaTensorOriginal = parentRb.inertiaTensor;
            inertiaTensorRotationOriginal = parentRb.inertiaTensorRotation;

            parentRb.isKinematic = isKinematicCached;
        }

        private void DestroyVPSolidCargo() {
            VPSolidCargo vpCargo = _vehicleBase.GetComponentInChildren<VPSolidCargo>();
            if (vpCargo != null) {
                // Destroys the whole GameObject that holds the VPSolidCargo, not just the
                // component.
                Destroy(vpCargo.gameObject);
            }
        }

        public override void SetMass(float m) {
            mass = m;
            // For example, a base of 1500 with cargo 500 gives a rigidbody mass of 2000; the
            // centre of mass is left unchanged here.
            parentRb.mass = baseMass + mass;
        }

        public override void SetLocalPosition(Vector3 localPosition) {
            transform.localPosition = localPosition;
            // The cargo's share of total mass sets how far the centre of mass moves. With base
            // 1500 and cargo 500, the share is 0.25. An original centre of (0, 0.5, 0) and a cargo
            // at (0, 1.5, -2) then give (0, 0.75, -0.5).
            var relativeMassDiff = mass / (baseMass + mass);
            var cargoLocalPosition = localPosition;

            var newVehicleCoM = Vector3.Lerp(vehicleCoMOriginal, cargoLocalPosition, relativeMassDiff);
            com.localPosition = newVehicleCoM;

            SetInertiaTensor();
        }

         private void SetInertiaTensor() {
            
            if(!parentRb.isKinematic) {
                // Scales the cached tensor by the total-to-base mass ratio, never below 1; 2000 /
                // 1500 gives about 1.33. Kinematic bodies are skipped.
                var massFactor = Mathf.Max(parentRb.mass / baseMass, 1);

                parentRb.inertiaTensor = massFactor * inertiaTensorOriginal;
                parentRb.inertiaTensorRotation = inertiaTensorRotationOriginal;
            }
        }

        /// <summary>
        /// This cargo has no body of its own, so the vehicle's rigidbody is returned.
        /// </summary>
        public override Rigidbody CargoBody {
            get {
                return parentRb;
            }
        }
        #endregion
    }
}

/*
 * Solid cargo that keeps its mass as a plain number clamped between 0 and payload and stores its
 * local position without moving anything. Init runs once, guarded by hasInit.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class ParticlesCargo : BaseSolidCargo
    {
        public override float Mass {
            get {
                return mass;
            }
        }

        public override Cargo.Type CargoType {
            get {
                return Cargo.Type.PhysicParticles;
            }
        }

        [Header("Joint Settings")]
        public Vector3 localPosition;

        public override Vector3 LocalPosition {
            get {
                return localPosition;
            }
        }

        /// <summary>
        /// Set on the first Init, so later calls return at once.
        /// </summary>
        private bool hasInit;

        private Rigidbody emptyRB;

        public override void Init(VehicleBase vehicleBase) {
            if (hasInit) {
                return;
            }

            emptyRB = new Rigidbody();

            hasInit = true;
        }

        public override Rigidbody CargoBody {
            get {
                return new Rigidbody();
            }
        }

        public override void SetMass(float m) {
            // For example, with payload 500, a request of 700 becomes 500 and -5 becomes 0.
            mass = Mathf.Clamp(m, 0, payload);
        }

        public override void SetLocalPosition(Vector3 localPosition) {
            this.localPosition = localPosition;
        }
    }
}

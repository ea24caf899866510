/*
 * Simulates a left tyre blowout. Break shrinks the wheel radius to a fraction of its saved normal
 * value, swaps in a flat low-friction tyre model, and applies a speed-scaled sideways push plus
 * force-feedback jolts. Setup saves the normal radius and friction and looks up the rigidbody,
 * tyre pressure emulator and force-feedback connection. Repair restores the saved radius and
 * friction, or refreshes the pressure emulator if one exists, then resets force feedback.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;
    using VehiclePhysics;

    [Serializable]
    public class LeftTireBlast : WheelBreakdown
    {
        /// <summary>
        /// Fraction of the normal radius left after the blast; for example, 0.75 turns a 0.4 radius
        /// into 0.3.
        /// </summary>
        [SerializeField] [Range(0, 1f)] private float radiusPercentage = 0.75f;
        [Tooltip("Max Speed in m/s")]
        public float speedLimit = 27.7f;
        /// <summary>
        /// Friction used while the tyre is blown: a flat model with adherent friction 0.45.
        /// </summary>
        [SerializeField] private readonly TireFriction blastFriction = new TireFriction()
        {
            model = TireFriction.Model.Flat,
            settings = new TireFriction.Settings()
            {
                adherentFriction = 0.45f
            }
        };

        private int wheelIndex;
        private float normalRadius;
        private TireFriction normalTyreFriction;
        private VPTirePressureEmulator vPTirePressureEmulator;
        Rigidbody rb;
        Vector3 blastPosition;
        ForcefeedbackHardwareConnection fbb;

        public override Id Id => Id.BlowoutLeftTire;

        public override string Locution => "Locution_1120";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            vPTirePressureEmulator = userVehicle.Dynamics.VehicleTransform.Transform.GetComponentInChildren<VPTirePressureEmulator>();
            wheelIndex = GetWheelIndex(0);

            normalRadius = GetWheelRadius(wheelIndex);

            normalTyreFriction = GetTireFriction();
            rb = vehicleBase.cachedRigidbody;

            fbb = userVehicle.GetComponentInVehicle<ForcefeedbackHardwareConnection>();
        }

        public override void Repair()
        {
            if (vPTirePressureEmulator == null)
            {
                SetRadius(normalRadius);
                SetTyreFriction(normalTyreFriction);
            }
            else
            {
                vPTirePressureEmulator.Refresh();
            }
            fbb.ResetForceFeedback();
            fbb.SetDefaultFeeling();
            base.Repair();
        }

        public override void Break()
        {
            // Computed from the saved normal radius, so breaking twice does not shrink the wheel
            // further.
            SetRadius(normalRadius * radiusPercentage);
            SetTyreFriction(blastFriction);
            Blast();

            base.Break();
        }

        private void Blast()
        {
            blastPosition = vehicleBase.GetWheelLocalPosition(GetWheel());
            // Force grows linearly with speed. At 13.85 m/s against the 27.7 limit it is 150, and
            // above the limit it exceeds 300.
            float forceValue = 300 * (rb.velocity.magnitude / speedLimit);
            // -Vector3.right pushes toward the vehicle's local left. ForceMode.Acceleration
            // applies the value regardless of mass.
            rb.AddRelativeForce(-Vector3.right * forceValue, ForceMode.Acceleration);

            fbb.UpdateFBBWheel(0.35f, 0.5f, 0.5f);
            fbb.UpdateRoad(0.5f, 0.4f);
        }



        private void SetRadius(float newRadius)
        {
            SetWheelRadius(wheelIndex, newRadius);
        }

        private void SetTyreFriction(TireFriction newTyreFriction)
        {
            SetWheelTireFriction(wheelIndex, newTyreFriction);
        }

    }

}

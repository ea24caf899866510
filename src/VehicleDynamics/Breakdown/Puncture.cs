/*
 * Deflates one wheel: Break shrinks its radius to radiusPercentage of the normal value and swaps
 * in a flat tyre friction model. Setup records the wheel's normal radius and friction and looks
 * for a tyre pressure emulator under the vehicle transform. On Repair without an emulator, the
 * stored radius and friction are written back. With an emulator, it is refreshed instead and the
 * stored values are not used.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;
    using VehiclePhysics;

    [Serializable]
    public class Puncture : WheelBreakdown
    {
        /// <summary>
        /// The default 0.75 leaves a 0.32 wheel at 0.24 after a puncture.
        /// </summary>
        [SerializeField] [Range(0, 1f)] private float radiusPercentage = 0.75f;

        /// <summary>
        /// Flat friction model with adherent friction 0.45, applied while punctured.
        /// </summary>
        [SerializeField] private readonly TireFriction punctureFriction = new TireFriction()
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

        public override Id Id => Id.Puncture;

        public override string Locution => "Locution_1976";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            vPTirePressureEmulator = userVehicle.Dynamics.VehicleTransform.Transform.GetComponentInChildren<VPTirePressureEmulator>();
            wheelIndex = GetWheelIndex(0);

            normalRadius = GetWheelRadius(wheelIndex);
            // Normal values are saved only here, so later Break calls cannot overwrite them.
            normalTyreFriction = GetTireFriction();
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

            base.Repair();
        }

        public override void Break()
        {
            // Computed from the saved normal radius, so breaking twice does not shrink the wheel
            // further.
            SetRadius(normalRadius * radiusPercentage);
            SetTyreFriction(punctureFriction);

            base.Break();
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

/*
 * Weakens the brakes by scaling the vehicle controller's maximum brake torque. Setup records the
 * normal torque. Break writes that value times brakeEffectiveness, and Repair writes the recorded
 * value back. For example, 2000 × 0.25 gives 500. Because the scaled value always comes from the
 * recorded torque, repeated Break calls don't compound.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class BrakeFailure : VPVehicleControllerBreakdown
    {
        public override Id Id => Id.BrakeFailure;

        public override string Locution => "Locution_0043";

        [SerializeField]
        [Range(0, 1)]
        private float brakeEffectiveness;

        private float brakeNormalValue;

        protected IVehicleBrakes brakes;

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
            brakeNormalValue = vehicleController.brakes.maxBrakeTorque;
        }

        public override void Break()
        {
            SetBrakeTorque(brakeNormalValue * brakeEffectiveness);

            base.Break();
        }

        public override void Repair()
        {
            SetBrakeTorque(brakeNormalValue);

            base.Repair();
        }

        private void SetBrakeTorque(float newValue)
        {
            brakes.NormalizedBrakeTorque = newValue;
            // The same value goes to the brakes component and the vehicle controller so the two
            // stay in step.
            vehicleController.brakes.maxBrakeTorque = newValue;
        }
    }
}

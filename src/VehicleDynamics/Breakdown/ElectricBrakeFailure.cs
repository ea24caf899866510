/*
 * Weakens an electric vehicle's brakes by scaling both the brake component and the vehicle
 * controller's maximum brake torque, and restores both at repair.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class ElectricBrakeFailure : VPElectricVehicleControllerBreakdown
    {
        public override Id Id => Id.BrakeFailure;

        public override string Locution => "Locution_0043";

        [SerializeField, Range(0f, 1f)]
        private float brakeEffectiveness; 
        
        private float brakeNormalValue;
        
        protected IVehicleBrakes brakes;
        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
            // Captured once, at Setup. With 2000 and an effectiveness of 0.25, Break sets 500 and
            // Repair puts 2000 back.
            brakeNormalValue = vehicleController.brakes.maxBrakeTorque;
        }

        public override void Break()
        {
            SetBrakeTorque(brakeNormalValue * brakeEffectiveness);
            
            base.Break();
        }

        public override void Repair()
        {
            // Not guarded, so a repair restores the torque and raises OnRepair even when the
            // brakes were not broken.
            SetBrakeTorque(brakeNormalValue);
            
            base.Repair();
        }

        private void SetBrakeTorque(float newValue)
        {
            brakes.NormalizedBrakeTorque = newValue;
            vehicleController.brakes.maxBrakeTorque = newValue;
        }
    }
}

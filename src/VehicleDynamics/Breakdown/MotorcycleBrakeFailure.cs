/*
 * Base for motorcycle brake faults. At Setup it records the normal torque through GetBrakeValue,
 * and Break turns off ABS and scales the torque through SetBrakeTorque; a subclass supplies both
 * methods.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public abstract class MotorcycleBrakeFailure : Breakdown
    {
        [Inject]
        protected IAids aids;
        protected IMotorcycle motorcycle;
        
        [SerializeField]
        [Range(0,1)]
        private float brakeEffectiveness; 
        
        private float brakeNormalValue;
        
        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            // Throws InvalidCastException if the vehicle's dynamics are not an IMotorcycle.
            motorcycle = (IMotorcycle) vehicle;
            brakeNormalValue = GetBrakeValue();
        }

        protected abstract float GetBrakeValue();
        protected abstract void SetBrakeTorque(float newValue);

        public override void Break()
        {
            aids.SetAbsActive(false);
            aids.SetAbsEnabled(false);
            
            // With a normal torque of 1200 and an effectiveness of 0.5, Break sets 600.
            SetBrakeTorque(brakeNormalValue * brakeEffectiveness);
            
            base.Break();
        }

        public override void Repair()
        {
            aids.SetAbsEnabled(true);

            SetBrakeTorque(brakeNormalValue);
            
            base.Repair();
        }
    }
}

/*
 * Weakens a motorcycle brake by scaling its torque and restores the saved value on repair. The
 * abstract base casts the vehicle base to a two-wheel controller in Setup and leaves reading and
 * writing the torque to subclasses. RearBrakeFailure maps the torque to the handbrake.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;
    using VehiclePhysics;

    public abstract class MotorcycleBrakeFailure : Breakdown
    {
        /// <summary>
        /// Multiplier applied to the saved torque on Break, in the range 0 to 1. It defaults to 0,
        /// so unless set in data the brake loses all torque.
        /// </summary>
        [SerializeField] [Range(0, 1f)] private float brakeEffectiveness;
        private float brakeNormalValue;
        protected VPTwoWheelController motorcycle;

        protected abstract float GetBrakeValue();

        protected abstract void SetBrakeTorque(float newValue);

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            // The cast throws InvalidCastException if the vehicle base is not a
            // VPTwoWheelController.
            motorcycle = (VPTwoWheelController)vehicle.VehicleBase;
        }

        public override void Break()
        {
            // Prevents a second Break from saving the already reduced torque as the normal value.
            if (isBrokenDown)
            {
                return;
            }

            // For example, a saved 1000 with effectiveness 0.3 sets 300, and Repair writes 1000
            // back.
            brakeNormalValue = GetBrakeValue();
            SetBrakeTorque(brakeNormalValue*brakeEffectiveness);
                
            base.Break();
        }

        public override void Repair()
        {
            // Without a prior Break, brakeNormalValue is still 0, so Repair returns early instead
            // of writing it.
            if (!isBrokenDown)
            {
                return;
            }

            SetBrakeTorque(brakeNormalValue);
            base.Repair();
        }
    }

    [Serializable]
    public class RearBrakeFailure : MotorcycleBrakeFailure
    {
        public override Id Id => Id.RearBrakeFailure;

        public override string Locution => "Locution_1984";

        protected override float GetBrakeValue()
        {
            return motorcycle.brakes.handbrakeTorque;
        }

        protected override void SetBrakeTorque(float newValue)
        {
            motorcycle.brakes.handbrakeTorque = newValue;
        }
    }
}

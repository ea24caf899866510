/*
 * Extends the general brake input for machinery with an automatic brake. When the pedal is
 * released and the machine is nearly stopped, with little throttle or in neutral, it applies full
 * brake and reports this to the vehicle input as a hidden brake.
 */
namespace VehicleDynamics.Input
{
    using System;
    using UnityEngine;
    using static VehiclePhysics.Gearbox;

    [Serializable]
    public class MachineryBrakesInput : BrakesInput
    {
        [SerializeField]
        [Range(0, 1)]
        private float brakePedalThreshold = 0.05f;

        [SerializeField]
        [Range(0, 1)]
        private float throttlePedalThreshold = 0.1f;

        [SerializeField]
        private float minSpeed = 1;

        private IVehicleInput vehicleInput;
        private IVehicleRigidbody rb;
        private IGearbox gearbox;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);

            vehicleInput = v.GetInteriorComponent<IVehicleInput>();
            rb = v.GetInteriorComponent<IVehicleRigidbody>();
            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        /// <summary>
        /// Calculate the brake value and set the related input.
        /// </summary>
        protected override void SetBrake()
        {
            // Worked case: pedal 0.03, throttle 0.05, speed 0.5 m/s, not in neutral gives brake 1
            // and hidden brake 1. Pedal 0.2 skips the check, so 0.2 is passed on with hidden brake
            // 0.
            var brakePedalInput = inputService.GetAxis(brakeAxis);
            var hiddenBrake = 0f;

            if (brakePedalInput <= brakePedalThreshold)
            {
                // This flag is true when the throttle is below its threshold, meaning the driver
                // is not accelerating.
                var isThrottleBlocking = vehicleInput.Throttle() < throttlePedalThreshold;
                var isStopped = rb.SpeedInMeterPerSecond() < minSpeed;
                var isInNeutral = gearbox.GetAutomaticMode().ToVPAutomaticGear() == AutomaticGear.N;

                // Low speed is required in both cases. At or above minSpeed, the released pedal
                // value is passed on unchanged.
                if ((isThrottleBlocking || isInNeutral) && isStopped)
                {
                    brakePedalInput = 1;
                    hiddenBrake = 1;
                }
            }

            int brake_pedal = Utils.Float2ODBII(brakePedalInput, 10000f);
            // The hidden brake is reset to 0 on every call in which the automatic brake did not
            // engage.
            vehicleInput.SetHiddenBrake(hiddenBrake);

            SetValue(2, brake_pedal);
        }
    }
}

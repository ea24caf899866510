/*
 * Sets the brake component from the brake pedal, hand brake and inching pedal axes each frame once
 * the input is ready.
 */
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class FFBrakeActuatorInput : VehicleComponentInput<IVehicleBrakes>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BrakeAxis;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int HandBrakeAxis = 29;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int InchingPedalInput = 439;
        public override void Init(IVehicle v, TellaDor.Services.IInputService input)
        {
            base.Init(v, input);
        }

        public override void Update()
        {
            if (!isReady)
                return;

            var brakes = inputService.GetAxis(BrakeAxis);
            var handBrake = inputService.GetAxis(HandBrakeAxis);
            var inchingPedal = inputService.GetAxis(InchingPedalInput);
            component.NormalizedHandBrakeTorque = handBrake;
            // Service torque is the larger of the brake and inching pedals, so brake 0.2 with
            // inching 0.6 gives 0.6. The hand brake feeds only its own torque and counts as
            // engaged at any value above zero.
            component.NormalizedBrakeTorque = Mathf.Max(brakes, inchingPedal);
            component.HandBrakeEngaged = handBrake > 0 ? true : false;
        }
    }
}

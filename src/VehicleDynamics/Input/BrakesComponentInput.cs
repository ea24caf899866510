/*
 * Reads the service brake and hand brake axes each frame and writes them into the vehicle's brake
 * component once the input is ready.
 */
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class BrakesComponentInput : VehicleComponentInput<IVehicleBrakes>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BrakeAxis;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int HandBrakeAxis = 29;
        float _maxTorque;
        public override void Init(IVehicle v, TellaDor.Services.IInputService input)
        {
            base.Init(v, input);
            _maxTorque = component.NormalizedBrakeTorque;
        }

        public override void Update()
        {
            if (!isReady)
                return;

            var brakes = inputService.GetAxis(BrakeAxis);
            var handBrake = inputService.GetAxis(HandBrakeAxis);
            // Service torque is the larger of the two axes, so the hand brake alone can apply full
            // braking: brake 0.3 with hand brake 0.7 gives 0.7.
            component.NormalizedBrakeTorque = brakes > handBrake ? brakes : handBrake;
            // Any hand-brake value above zero counts as engaged.
            component.HandBrakeEngaged = handBrake > 0 ? true : false;
            component.NormalizedHandBrakeTorque = handBrake;
        }
    }
}

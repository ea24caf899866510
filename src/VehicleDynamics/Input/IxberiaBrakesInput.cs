/*
 * Feeds a rigid-frame hauler brake component from two buttons (load-dump and parking) and one
 * shared retarder and service brake axis, then advances the component.
 */
namespace VehicleDynamics.Input
{
    using System;

    [Serializable]
    public class IxberiaBrakesInput : VehicleComponentInput<IRigidFrameHaulerBrakes>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int loadingBrakeID = 498;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int parkingBrakeID = 29;

        /// <summary>
        /// This field has no initializer, so action 0 is read unless it is set in the inspector.
        /// </summary>
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int retarderAndServiceBrakeID;

        public override void Update() {
            component.SetLoadDumpBrake(inputService.GetButton(loadingBrakeID));
            component.SetParkingBrake(inputService.GetButton(parkingBrakeID));
            component.SetRetarderAndServiceBrake(inputService.GetAxis(retarderAndServiceBrakeID));
            // Runs after all the setters, so the component works on this frame's inputs.
            component.Update();
        }
    }
}

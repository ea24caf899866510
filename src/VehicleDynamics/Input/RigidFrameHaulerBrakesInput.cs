namespace VehicleDynamics.Input
{
    using System;

    /// <summary>
    /// Like the Ixberia variant, but the service brake and retarder come from separate axes. The
    /// component is advanced after all setters run.
    /// </summary>
    [Serializable]
    public class RigidFrameHaulerBrakesInput : VehicleComponentInput<IRigidFrameHaulerBrakes>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int loadingBrakeID = 498;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int parkingBrakeID = 29;

        /// <summary>
        /// Has no default, so it reads action 0 unless it is set in the inspector.
        /// </summary>
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int serviceBrakeID;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int retarderPedalID = 499;

        public override void Update() {
            component.SetLoadDumpBrake(inputService.GetButton(loadingBrakeID));
            component.SetParkingBrake(inputService.GetButton(parkingBrakeID));
            component.SetServiceBrake(inputService.GetAxis(serviceBrakeID));
            component.SetRetarderBrake(inputService.GetAxis(retarderPedalID));
            component.Update();
        }
    }
}

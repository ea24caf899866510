/*
 * Copies the ramp controller's local position and rotation onto the ramp transform every frame;
 * the physics step does nothing.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
    public class RampAnimatorHandler : IUserVehicleBehaviourDeprecated
    {
        IRampControl ramp;
        RampDescriptor descriptor;

        public RampAnimatorHandler(IRampControl ramp, RampDescriptor descriptor)
        {
            this.ramp = ramp;
            this.descriptor = descriptor;
        }

        public void OnUpdate()
        {
            // Both values are assigned every frame, so any other change to the ramp transform's
            // local pose is overwritten.
            descriptor.ramp.localPosition = ramp.LocalPosition;
            descriptor.ramp.localRotation = ramp.LocalRotation;
        }

        public void OnFixedUpdate()
        {
        }
    }
}

/*
 * Turns a handlebar about its local Y axis in direct proportion to the steering input, with no
 * smoothing.
 */
using UnityEngine;
using TellaDor.Vehicles;
using VehicleDynamics;
using VehicleDynamics.Input;

namespace VehicleDynamics
{
    public class HandlebarHandler : BaseUserVehicleBehaviour
    {
        IVehicleInput input;
        Transform handlerbarTransform;
        float maxAngle;

        public override void InitWithDependencies(IContainer container)
        {
            HandlebarDescriptor handlebarDescriptor = container.GetVehicleComponent<HandlebarDescriptor>();
            input = container.GetVehicleComponent<IVehicleInput>();
            handlerbarTransform = handlebarDescriptor.handlebar;
            maxAngle = handlebarDescriptor.maxAngle;
        }

        public override void OnUpdate()
        {
            // For example, steer 0.5 with maxAngle 40 gives 20 degrees; the angle is set outright
            // each frame rather than accumulated.
            float xangle = input.Steer() * maxAngle;
            Vector3 currentRotation = handlerbarTransform.localRotation.eulerAngles;

            // X and Z are read back from the current Euler decomposition, so only the yaw changes.
            handlerbarTransform.localRotation = Quaternion.Euler(currentRotation.x, xangle, currentRotation.z);
        }
    }
}

/*
 * Spins a motorbike's front and rear wheel meshes to match the physics wheels' angular positions
 * each frame. The indices are resolved once at init for axle 0 (front) and axle 1 (rear), and each
 * is paired with the matching descriptor axle's wheel transform.
 */
using UnityEngine;
using TellaDor.Vehicles;
using VehicleDynamics.Components;

namespace VehicleDynamics
{
    public class MotorcycleWheelHandler : BaseUserVehicleBehaviour
    {
        IWheels wheels;
        WheelsDescriptor wheelsDescriptor;
        private int frontWheelIndex;
        private int rearWheelIndex;

        public override void InitWithDependencies(IContainer container)
        {
            wheels = container.GetVehicleComponent<IWheels>();
            // Fetched as MotorbikeWheelDescriptor, but only its WheelsDescriptor members are used
            // here.
            wheelsDescriptor = container.GetVehicleComponent<MotorbikeWheelDescriptor>();

            frontWheelIndex = wheels.GetWheelIndex(0, WheelPosition.Default);
            rearWheelIndex = wheels.GetWheelIndex(1, WheelPosition.Default);
        }

        public override void OnUpdate()
        {
            UpdateWheel(frontWheelIndex, wheelsDescriptor.axles[0].uniqueWheel.wheel);
            UpdateWheel(rearWheelIndex, wheelsDescriptor.axles[1].uniqueWheel.wheel);
        }

        void UpdateWheel(int index, Transform wheelTransform)
        {
            float position = wheels.WheelStates() [index].angularPosition;
            // Converted from radians to degrees about local X, so π becomes 180 degrees; Y and Z
            // are reset to zero every frame.
            wheelTransform.localRotation = Quaternion.Euler(position * Mathf.Rad2Deg, 0, 0);
        }
    }
}

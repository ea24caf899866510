/*
 * Feeds each crawler track's animator a Speed value taken from the physics wheel on its side,
 * every frame.
 */
using UnityEngine;
using TellaDor.Vehicles;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class TracksAnimationHandler : MachineryAnimationHandler
    {
        VehicleBase vehicle;
        TracksDescriptor tracksDescriptor;

        int leftWheelIndex;
        int rightWheelIndex;

        public override void InitWithDependencies(IContainer container)
        {
            vehicle = container.GetVehicleComponent<VehicleBase>();
            tracksDescriptor = container.GetVehicleComponent<TracksDescriptor>();

            // Both tracks use axle 0: the default position for the left side and Right for the
            // right side.
            leftWheelIndex = vehicle.GetWheelIndex(0, VehicleBase.WheelPos.Default);
            rightWheelIndex = vehicle.GetWheelIndex(0, VehicleBase.WheelPos.Right);
        }

        public override void OnUpdate()
        {
            UpdateAnimator(vehicle.wheelState[leftWheelIndex], tracksDescriptor.leftTrack);

            UpdateAnimator(vehicle.wheelState[rightWheelIndex], tracksDescriptor.rightTrack);
        }

        void UpdateAnimator(VehicleBase.WheelState wheel, Animator animator)
        {
            // Angular velocity × radius gives the rim's surface speed, which is then scaled: 10 ×
            // radius 0.5 × multiplier 2 gives 10.
            float animSpeed = wheel.angularVelocity * wheel.wheelCol.radius * tracksDescriptor.trackAnimationMultiplier;

            animator.SetFloat(Animator.StringToHash("Speed"), animSpeed);
        }
    }
}

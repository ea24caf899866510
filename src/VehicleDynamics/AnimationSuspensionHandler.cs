/*
 * Drives a motorbike's suspension visuals from its wheel physics. Each frame, the front and rear
 * wheel compressions (or the descriptor's override values) scrub two animator layers. While a
 * suspension failure is active, the animator is switched off and the absorber transform is pinned
 * at a fixed offset instead. InitWithDependencies must run first: it takes the wheels, descriptors
 * and breakdown controller from the container, hooks the breakdown and repair events, and captures
 * the state hashes and wheel indices that OnUpdate reuses. Only those events toggle
 * animator.enabled, which is the value OnUpdate branches on.
 */
using UnityEngine;
using TellaDor.Vehicles;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Components;

namespace VehicleDynamics
{
    public class AnimationSuspensionHandler : BaseUserVehicleBehaviour
    {
        IWheels wheels;

        Animator animator;
        /// <summary>
        /// Short-name hashes of whatever state is current on layer 1 (front) and layer 2 (rear) at
        /// init, so the states active at that moment are the ones OnUpdate keeps replaying.
        /// </summary>
        int runningFrontStateHash;
        int runningRearStateHash;

        MotorbikeWheelDescriptor wheelDescriptor;
        IBreakdownController breakdownController;

        /// <summary>
        /// Physics wheel indices for axle 0 (front) and axle 1 (rear), resolved once at init.
        /// </summary>
        int frontWheelIndex;
        int rearWheelIndex;

        AnimationSuspensionDescriptor animationSuspensionDescriptor;

        /// <summary>
        /// Grandparent of the front axle's wheel transform; this code moves it only while the
        /// animator is disabled.
        /// </summary>
        Transform absorber;

        public Transform Body
        {
            get {
                return animationSuspensionDescriptor.bodyTransform;
            }
        }

        /// <summary>
        /// Inits the with dependencies.
        /// </summary>
        /// <param name="container">Container.</param>
        public override void InitWithDependencies(IContainer container)
        {
            wheels = container.GetVehicleComponent<IWheels>();
            animationSuspensionDescriptor = container.GetVehicleComponent<AnimationSuspensionDescriptor>();
            MotorbikeWheelDescriptor wheelDescriptor = container.GetVehicleComponent<MotorbikeWheelDescriptor>();
            breakdownController = container.GetVehicleComponent<IBreakdownController>();
            breakdownController.OnBrokendown += HandleOnVehicleBreakdown;
            breakdownController.OnRepaired += HandleOnRepaired;

            // The animator must be assigned before the state hashes below can be read from it.
            animator = animationSuspensionDescriptor.animator;
            this.wheelDescriptor = wheelDescriptor;
            runningFrontStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;
            runningRearStateHash = animator.GetCurrentAnimatorStateInfo(2).shortNameHash;

            frontWheelIndex = wheels.GetWheelIndex(0, WheelPosition.Default);
            rearWheelIndex = wheels.GetWheelIndex(1, WheelPosition.Default);

            Transform wheel = wheelDescriptor.axles[0].uniqueWheel.wheel;

            // Two levels up from the wheel, so this relies on a wheel, parent, absorber hierarchy.
            absorber = wheel.parent.parent;
        }

        void HandleOnRepaired(Breakdown.Breakdown breakdown)
        {
            // Only suspension failures affect the animator; every other breakdown type is ignored
            // here and in the breakdown handler below.
            if (breakdown is SuspensionFailure)
                animator.enabled = true;
        }

        void HandleOnVehicleBreakdown(Breakdown.Breakdown breakdown)
        {
            // Disabling the animator is what routes OnUpdate into its failure branch.
            if (breakdown is SuspensionFailure)
                animator.enabled = false;
        }

        /// <summary>
        /// Raises the update event.
        /// </summary>
        public override void OnUpdate()
        {
            IWheelState frontWheelState = wheels.WheelStates() [frontWheelIndex];
            IWheelState rearWheelState = wheels.WheelStates() [rearWheelIndex];

            if (animator.enabled) {
                // Play with a normalized time jumps the layer's state to that point each frame, so
                // compression acts as a scrub position: 0.5 shows the clip's midpoint. When
                // OverrideBehaviour is set, the descriptor values replace physics compression for
                // both wheels.
                animator.Play(runningFrontStateHash, 1,
                              animationSuspensionDescriptor.OverrideBehaviour ?
                              animationSuspensionDescriptor.OverrideFrontSuspension : frontWheelState.suspensionCompression);

                animator.Play(runningRearStateHash, 2,
                              animationSuspensionDescriptor.OverrideBehaviour ?
                              animationSuspensionDescriptor.OverrideRearSuspension : rearWheelState.suspensionCompression);
            } else {
                // Failure branch: the absorber is set to the negated SuspensionFailureOffset every
                // frame, so an offset of (0, 0.1, 0) places it at (0, -0.1, 0) locally. After a
                // repair this branch stops running.
                Vector3 localPosition = animationSuspensionDescriptor.SuspensionFailureOffset;
                absorber.localPosition = -localPosition;
            }
        }

        /// <summary>
        /// Properly service disposable
        /// </summary>
        public override void Dispose()
        {
            // Removing both handlers stops the breakdown controller from calling into this handler
            // after disposal.
            breakdownController.OnBrokendown -= HandleOnVehicleBreakdown;
            breakdownController.OnRepaired -= HandleOnRepaired;
        }
    }
}

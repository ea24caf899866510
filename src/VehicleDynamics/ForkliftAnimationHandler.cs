/*
 * Keeps a forklift's visual fork and mast in step with the fork controller. Each frame it tilts
 * the rail piston, places the visual fork relative to the controller's fork transform, and scrubs
 * the mast animation by lift.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
    public class ForkliftAnimationHandler : IUserVehicleBehaviourDeprecated
    {
        IFork    fork;
        ForkliftDescriptor descriptor;

        Animator animator;
        /// <summary>
        /// The visual fork's position in the controller fork's local space, captured at
        /// construction.
        /// </summary>
        Vector3 _forkOffset;
        int runningMastStateHash;

        float    _initialForkHeight;

        /// <summary>
        /// World Y rise since construction, times 100, plus 3: a rise of 0.5 gives 53.
        /// </summary>
        public float ForkHeightInCms => (descriptor.Fork.position.y - this._initialForkHeight) * 100.0f + 3; 

        public ForkliftAnimationHandler(IFork fork, ForkliftDescriptor descriptor)
        {
            this.fork       = fork;
            this.descriptor = descriptor;
            this.animator   = descriptor.MastAnimatorController;
            // Whatever state is current on layer 1 at this moment is the one OnUpdate replays.
            this.runningMastStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;
            _initialForkHeight        = descriptor.Fork.position.y;
            _forkOffset               = fork.GetFork().InverseTransformPoint(descriptor.Fork.position);
        }

        public void OnUpdate()
        {
            // With t = 1000 × deltaTime, any frame longer than 1 ms gives t above 1, which Slerp
            // clamps. The piston therefore reaches the tilt angle about local X within that frame.
            descriptor.RailPiston.localRotation =
                Quaternion.Slerp(descriptor.RailPiston.localRotation, Quaternion.AngleAxis(fork.Tilt, Vector3.right), 1000f * Time.deltaTime);
            // The stored offset is rotated by the fork's current orientation and added to its
            // position, so the visual fork keeps its initial placement while following the fork's
            // tilt.
            Vector3 forkOffset = fork.GetFork().TransformDirection(_forkOffset);
            descriptor.Fork.position   = fork.GetFork().position + forkOffset;
            descriptor.Fork.rotation   = fork.GetFork().rotation;
            // Lift is used as normalized time of the mast state captured at construction, on its
            // layer 1.
            animator.Play(runningMastStateHash, 1, fork.Lift);
        }

        public void OnFixedUpdate()
        {
        }
    }
}

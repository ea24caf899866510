/*
 * Sets up a reach stacker's visual link to its spreader. The constructor reads the mast animator,
 * the layer 1 state hash, the fork's starting height and its offset in the spreader's local space,
 * then disables the animator. Both per-frame methods are empty.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
    public class ReachStackerAnimationHandler : IUserVehicleBehaviourDeprecated
    {
        ISpreader        _spreader;
        ForkliftDescriptor descriptor;

        Animator animator;
        Vector3 _forkOffset;
        int runningMastStateHash;

        float    _initialForkHeight;

        public ReachStackerAnimationHandler(ISpreader spreader, ForkliftDescriptor descriptor)
        {
            this._spreader       = spreader;
            this.descriptor = descriptor;
            this.animator   = descriptor.MastAnimatorController;
            this.runningMastStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;
            _initialForkHeight        = descriptor.Fork.position.y;
            // Same capture as in the forklift handler: the fork's world position converted into
            // the spreader's local space.
            _forkOffset               = spreader.GetSpreader().InverseTransformPoint(descriptor.Fork.position);
            animator.enabled = false;
        }

        public void OnUpdate()
        {
        }

        public void OnFixedUpdate()
        {
        }
    }
}

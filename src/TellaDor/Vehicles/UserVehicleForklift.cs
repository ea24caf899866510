/*
 * Adds a fork and its animation to a motor vehicle. The fork is placed under the parent of the
 * given transform. An animation handler linking the dynamics fork to the model's forklift
 * descriptor is registered so it ticks with the vehicle's Update and FixedUpdate.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;

namespace TellaDor.Vehicles {
    using VehicleFactory;

    [RequireComponent(typeof(MotorVehicle))]
    public class UserVehicleForklift : UserVehicleMotor {
        private Fork fork;
        public ForkliftAnimationHandler forkliftAnimationHandler;

        protected override void InstantiateGadgets(Transform p) {
            fork = motorVehicleFactory.InstantiateFork();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p.parent, fork.transform);
        }

        /// <summary>
        /// Runs after the base setup, so the handler is appended after any behaviours the base
        /// registers.
        /// </summary>
        protected override void InitUserVehicleBehaviours() {
            base.InitUserVehicleBehaviours();
            var forkliftDescriptor = Model3D.GetComponent<ForkliftDescriptor>();
            IFork iFork = Dynamics.GetInteriorComponent<IFork>();
            forkliftAnimationHandler = new ForkliftAnimationHandler(iFork, forkliftDescriptor);
            AddUserVehicleBehaviour(forkliftAnimationHandler);
        }

        /// <summary>
        /// As an override without a base call, only the transmission is configured here.
        /// </summary>
        protected override void ApplyParsedSettings() {
            SetTransmission();
        }


    }
}

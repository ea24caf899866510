using UnityEngine;
using TellaDor.Vehicles;

namespace VehicleDynamics
{
    /// <summary>
    /// Transmission & Locomotion/Dumper
    /// Dumper Animation Handler
    /// 
    /// Dumper logic for rotating the cylinder and the axis. Also moves the 
    /// cylinder telescopic.
    /// </summary>
    class DumperAnimationHandler : MachineryAnimationHandler, IUserVehicleBehaviourDeprecated
    {
        DumperDescriptor dumperDescriptor;

        IDumper dumperController;

        /// <summary>
        /// Inits the DI services to be used.
        /// </summary>
        /// <param name="container"> Container with access to the InteriorComponents and Services<see cref="Container"/></param>
        public override void InitWithDependencies(IContainer container)
        {
            dumperController = container.GetVehicleComponent<IDumper>();
            dumperDescriptor = container.GetVehicleComponent<DumperDescriptor>();
        }

        /// <summary>
        /// update
        /// rotate the dump, the cylinder and move the cylinder telescopic.
        /// </summary>
        public override void OnUpdate()
        {
            RotateDump();

            // The telescopic cylinder is updated after the dump rotates so it follows this frame's
            // pose.
            UpdateTelescopicCylinder(dumperDescriptor.telescopicCylinder);
        }

        /// <summary>
        /// Rotate the axis associated with the dump deposit.
        /// </summary>
        private void RotateDump()
        {
            // The dump axis copies the controller rotation directly, with no smoothing.
            dumperDescriptor.dumpAxis.localRotation = dumperController.DumpLocalRotation;
        }
        public void FixedUpdate()
        {
        }
    }
}

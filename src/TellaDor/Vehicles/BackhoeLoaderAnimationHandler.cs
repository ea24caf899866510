/*
 * Copies each frame's simulated backhoe loader state onto its model transforms.
 * InitWithDependencies must run first, because it pulls the excavator, sideshift, loader and
 * stabilizer controllers and the descriptor out of the vehicle container. OnUpdate then sets the
 * main axes, the cylinders, the bellcranks and the stabilizers, in that order.
 */
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class BackhoeLoaderAnimationHandler : MachineryAnimationHandler, IUserVehicleBehaviourDeprecated
    {
        /// <summary>
        /// Each of these is looked up once from the container; a behaviour missing from the
        /// container leaves its field null.
        /// </summary>
        private IExcavatorSideshiftBackhoe excavatorShideShiftController;
        private IExcavator excavatorController;
        private IWheelLoader wheelLoaderController;
        private IStabilizers stabilizersController;
        private BackhoeLoaderDescriptor descriptor;
        /// <summary>
        /// One solver instance is reused for all three bellcranks.
        /// </summary>
        private TriangleSolver triangleSolver;
        public override void InitWithDependencies(IContainer container)
        {
            excavatorController = container.GetVehicleComponent<IExcavator>();
            excavatorShideShiftController = container.GetVehicleComponent<IExcavatorSideshiftBackhoe>();
            wheelLoaderController = container.GetVehicleComponent<IWheelLoader>();
            stabilizersController = container.GetVehicleComponent<IStabilizers>();
            descriptor = container.GetVehicleComponent<BackhoeLoaderDescriptor>();
            triangleSolver = new TriangleSolver();
        }

        public override void OnUpdate()
        {
            // The axes are set first, because the bellcrank calls below read the bucket and boom
            // axes' up vectors, which must already reflect this frame.
            RotateMainAxes();
            // Cylinders
            UpdateCylinder(descriptor.ExcavatorSwingCylinder);
            UpdateCylinder(descriptor.ExcavatorBucketCylinder);
            UpdateCylinder(descriptor.ExcavatorStickCylinder);
            UpdateCylinder(descriptor.LoaderBoomCylinder);
            UpdateCylinder(descriptor.LoaderBucketCylinder);
            // Bellcrank
            UpdateBellcrank(descriptor.ExcavatorBellcrank, triangleSolver, descriptor.ExcavatorBucketAxis.up);
            // Sign conventions differ per bellcrank: the loader boom uses the negated boom up
            // vector, and the shovel passes -1f as its last argument.
            UpdateBellcrank(descriptor.LoaderBoomBellcrank, triangleSolver, -descriptor.LoaderBoomAxis.up);
            UpdateBellcrank(descriptor.LoaderShovelBellcrank, triangleSolver, descriptor.LoaderBucketAxis.up, -1f);
            UpdateStabilizers();
        }

        private void RotateMainAxes()
        {
            // The sideshift gets a world position as well as a local rotation; the other main axes
            // get only local rotations.
            descriptor.ExcavatorSideshiftAxis.localRotation = excavatorShideShiftController.SideshiftLocalRotation;
            descriptor.ExcavatorSideshiftAxis.position = excavatorShideShiftController.SideshiftWorldPosition;
            descriptor.ExcavatorSwingAxis.localRotation = excavatorController.SwingLocalRotation;
            descriptor.ExcavatorBoomAxis.localRotation = excavatorController.BoomLocalRotation;
            descriptor.ExcavatorStickAxis.localRotation = excavatorController.ArmLocalRotation;
            descriptor.ExcavatorBucketAxis.localRotation = excavatorController.BucketLocalRotation;
            descriptor.LoaderBoomAxis.localRotation = wheelLoaderController.BoomLocalRotation;
            descriptor.LoaderBucketAxis.localRotation = wheelLoaderController.BucketLocalRotation;
        }

        private void UpdateStabilizers()
        {
            // Stabilizers are placed by world position only, with no rotation.
            descriptor.RightStabilizerAxis.position = stabilizersController.RightPosition;
            descriptor.LeftStabilizerAxis.position = stabilizersController.LeftPosition;
        }
    }
}

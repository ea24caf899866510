/*
 * Poses a loader-style excavator with a split bucket each frame. Swing, boom and arm copy the
 * excavator controller's local rotations. The front bucket half follows the openable-bucket
 * controller, and the rear half follows the excavator's bucket rotation. Four cylinders are then
 * re-aimed at their links. Dependencies are resolved once in InitWithDependencies, which must run
 * before OnUpdate.
 */
namespace TellaDor.Vehicles
{
    using VehicleDynamics;

    public class ExcavatorLoaderAnimationHandler : MachineryAnimationHandler, IUserVehicleBehaviourDeprecated
    {
        private IExcavatorOpenableBucket excavatorOpenableBucketController;
        private IExcavator excavatorController;
        private ExcavatorLoaderDescriptor descriptor;
        private TriangleSolver triangleSolver;
        
        public override void InitWithDependencies(IContainer container)
        {
            excavatorOpenableBucketController = container.GetVehicleComponent<IExcavatorOpenableBucket>();
            excavatorController = container.GetVehicleComponent<IExcavator>();
            descriptor = container.GetVehicleComponent<ExcavatorLoaderDescriptor>();
            triangleSolver = new TriangleSolver(1);
        }

        public override void OnUpdate()
        {
            RotateMainAxes();
            UpdateCylinder(descriptor.boomToArmUpCylinder);
            UpdateCylinder(descriptor.boomToArmDownCylinder);
            UpdateCylinder(descriptor.boomToSwingCylinder);
            UpdateCylinder(descriptor.bucketToBoomCylinder);
        }

        private void RotateMainAxes()
        {
            descriptor.swingAxis.localRotation = excavatorController.SwingLocalRotation;
            descriptor.boomAxis.localRotation = excavatorController.BoomLocalRotation;
            descriptor.armAxis.localRotation  = excavatorController.ArmLocalRotation;
            
            // The two bucket halves come from different controllers: the front half opens and
            // closes with the openable bucket, while the rear half uses the excavator's ordinary
            // bucket rotation.
            descriptor.frontBucketAxis.localRotation = excavatorOpenableBucketController.FrontBucketLocalRotation;
            descriptor.rearBucketAxis.localRotation = excavatorController.BucketLocalRotation;
        }
    }
}

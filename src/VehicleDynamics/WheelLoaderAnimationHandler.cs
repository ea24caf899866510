using UnityEngine;
using TellaDor.Vehicles;
using VehicleDynamics;

namespace VehicleDynamics
{
    /// <summary>
    /// Transmission & Locomotion/Wheel Loader
    /// Wheel Loader Animation Handler
    /// 
    /// Logic for rotating the steering, boom and bucket (when available) 
    /// cylinders and axes.
    /// </summary>
    public class WheelLoaderAnimationHandler : MachineryAnimationHandler, IUserVehicleBehaviourDeprecated
    {
        IWheelLoader wheelLoaderController;

        WheelLoaderDescriptor descriptor;

        TriangleSolver triangleSolver;

        /// <summary>
        /// Inits the DI services to be used.
        /// </summary>
        /// <param name="container"> Container with access to the InteriorComponents and Services<see cref="Container"/></param>
        public override void InitWithDependencies(IContainer container)
        {
            wheelLoaderController = container.GetVehicleComponent<IWheelLoader>();
            descriptor = container.GetVehicleComponent<WheelLoaderDescriptor>();
            // Solver built once and reused for the bellcrank each frame.
            triangleSolver = new TriangleSolver(-1);
        }

        /// <summary>
        /// update
        /// rotate the axes and the cylinders associated with steering, boom and 
        /// bucket.
        /// </summary>
        public void Update()
        {
            // Axes rotate before the cylinders so the cylinders follow this frame's axis poses.
            RotateMainAxes();

            UpdateCylinder(descriptor.boomCylinder);
            UpdateCylinder(descriptor.bucketCylinder);
            // Steering cylinders are optional per model; boom and bucket cylinders are always
            // expected.
            if (descriptor.rightSteeringCylinder.axis != null) {
                UpdateCylinder(descriptor.rightSteeringCylinder);
            }
            if (descriptor.leftSteeringCylinder.axis != null) {
                UpdateCylinder(descriptor.leftSteeringCylinder);
            }

            // A bellcrank length of zero or less marks a model without one.
            if (descriptor.bellcrank.bellcrankLength > 0)
                UpdateBellcrank(descriptor.bellcrank, triangleSolver, -descriptor.transform.up, 1f);
        }

        /// <summary>
        /// Rotate the axes associated with steering, boom and bucket (if available).
        /// </summary>
        private void RotateMainAxes()
        {
            // Steering axis is optional; boom and bucket axes are always expected.
            if (descriptor.steeringAxis != null) {
                descriptor.steeringAxis.localRotation = wheelLoaderController.SteeringLocalRotation;
            }
            descriptor.boomAxis.localRotation = wheelLoaderController.BoomLocalRotation;
            descriptor.bucketAxis.localRotation = wheelLoaderController.BucketLocalRotation;
        }
    }
}

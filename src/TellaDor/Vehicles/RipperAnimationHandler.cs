/*
 * Poses a ripper attachment each frame: its lift and tilt pivots copy the ripper controller's
 * local rotations, then the lift and tilt cylinders are re-aimed at their links. Dependencies come
 * from InitWithDependencies, which must run first.
 */
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class RipperAnimationHandler : MachineryAnimationHandler
    {
        private IRipper riperController;
        private RipperDescriptor descriptor;
         
        public override void InitWithDependencies(IContainer container)
        {
            riperController = container.GetVehicleComponent<IRipper>();
            descriptor = container.GetVehicleComponent<RipperDescriptor>();
        }

        public override void OnUpdate()
        {
            RotateMainAxes();
            UpdateCylinder(descriptor.liftCylinder);
            UpdateCylinder(descriptor.tiltCylinder);
        }

        private void RotateMainAxes()
        {
            descriptor.liftAngle.localRotation = riperController.LiftLocalRotation;
            descriptor.tiltAngle.localRotation = riperController.TiltLocalRotation;
        }
    }
}

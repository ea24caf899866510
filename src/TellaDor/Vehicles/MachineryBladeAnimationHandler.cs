/*
 * Poses a blade attachment each frame: the lift and tilt pivots copy the blade controller's local
 * rotations, then the lift and tilt cylinders are re-aimed at their links. The controller and
 * descriptor are resolved once in InitWithDependencies, which must run before OnUpdate.
 */
namespace TellaDor.Vehicles
{
    using UnityEngine;
    using VehicleDynamics;
    
    public class MachineryBladeAnimationHandler : MachineryAnimationHandler
    {
        private IMachineryBlade bladeController;
        private MachineryBladeDescriptor bladeDescriptor;
        
        public override void InitWithDependencies(IContainer container)
        {
            bladeController = container.GetVehicleComponent<IMachineryBlade>();
            bladeDescriptor = container.GetVehicleComponent<MachineryBladeDescriptor>();
        }

        public override void OnUpdate()
        {
            RotateMainAxes();
            UpdateCylinder(bladeDescriptor.liftCylinder);
            UpdateCylinder(bladeDescriptor.tiltCylinder);
        }

        private void RotateMainAxes()
        {
            bladeDescriptor.liftAngle.localRotation = bladeController.LiftLocalRotation;
            bladeDescriptor.tiltAngle.localRotation = bladeController.TiltLocalRotation;
        }
    }
}

/*
 * Poses an excavator's visual rig each frame from its controller. The swing, boom, arm and bucket
 * transforms copy the controller's local rotations. Then the three hydraulic cylinders are aimed
 * at their links, and the bellcrank is solved between its two pivots. The controller, descriptor
 * and solver are fetched once in InitWithDependencies, which must run before OnUpdate.
 */
namespace TellaDor.Vehicles
{
    using VehicleDynamics;
    using UnityEngine;

    public class ExcavatorAnimationHandler : MachineryAnimationHandler
    {
        private IExcavator excavatorController; 
        private ExcavatorDescriptor descriptor;
        private TriangleSolver triangleSolver;
        /// <summary>
        /// Set to -1 when the descriptor marks the bellcrank as inverted, which flips the up vector
        /// given to the bellcrank solve.
        /// </summary>
        private int invertedSign = 1;
        
        public override void InitWithDependencies(IContainer container)
        {
            excavatorController = container.GetVehicleComponent<IExcavator>();
            descriptor = container.GetVehicleComponent<ExcavatorDescriptor>();
            triangleSolver = new TriangleSolver(1);
            
            invertedSign = descriptor.bellcrank.inverted ? -1 : 1;
        }

        public override void OnUpdate()
        {
            RotateMainAxes();
            UpdateCylinder(descriptor.boomCylinder);
            UpdateCylinder(descriptor.armCylinder);
            UpdateCylinder(descriptor.bucketCylinder);
            UpdateBellcrank(descriptor.bellcrank, triangleSolver, invertedSign * descriptor.bucketAxis.forward, 1);
        }

        private void RotateMainAxes()
        {
            descriptor.swingAxis.localRotation = excavatorController.SwingLocalRotation;
            descriptor.boomAxis.localRotation = excavatorController.BoomLocalRotation;
            descriptor.armAxis.localRotation  = excavatorController.ArmLocalRotation;
            descriptor.bucketAxis.localRotation = excavatorController.BucketLocalRotation;
        }
    }
}

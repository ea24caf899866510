/*
 * Mirrors a motor grader's simulated pose onto its visual parts each frame. InitWithDependencies
 * resolves the grader controller, the ripper controller and the parts descriptor. OnUpdate copies
 * world-space rotations for the cabin, chassis, wheel structures, wheels, circle and moldboard
 * pivots, and sets the moldboard side-shift and center cylinder positions. It then aims the lift
 * and drawbar cylinders and finally poses the ripper from its own controller. Both controllers
 * must be present on the vehicle before the first update.
 */
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class MotograderPartsAnimationHandler : MachineryAnimationHandler
    {
        private IMotograder _motograder;
        private IRipper _ripper;
        private MotograderPartsDescriptor _motograderPartsDescriptor;

        public override void InitWithDependencies(IContainer container)
        {
            _motograder = container.GetVehicleComponent<IMotograder>();
            _ripper = container.GetVehicleComponent<IRipper>();

            _motograderPartsDescriptor = container.GetVehicleComponent<MotograderPartsDescriptor>();
        }

        public override void OnUpdate()
        {
            // These copies set world rotation, not local, so each part takes the controller's pose
            // whatever its parent's rotation is.
            _motograderPartsDescriptor.FrontCabin.rotation = _motograder.ArticulationBaseRotation;
            _motograderPartsDescriptor.FrontChassisWheels.rotation = _motograder.FrontChassisBaseRotation;
            _motograderPartsDescriptor.BackWheelsStructureLeft.rotation = _motograder.BodyWheelsLeftBaseRotation;
            _motograderPartsDescriptor.BackWheelsStructureRight.rotation = _motograder.BodyWheelsRightBaseRotation;
            _motograderPartsDescriptor.FrontWheelL.rotation = _motograder.FrontLeftWheelRotation;
            _motograderPartsDescriptor.FrontWheelR.rotation = _motograder.FrontRightWheelRotation;
            _motograderPartsDescriptor.CircleRotationBackPivot.rotation = _motograder.CircleBaseRotation;
            _motograderPartsDescriptor.CircleRotationFrontPivot.rotation = _motograder.StructureBaseRotation;
            _motograderPartsDescriptor.MoldboardTipRotationPivot.rotation = _motograder.MoldboardTipRotation;
            _motograderPartsDescriptor.MoldboardTipPositionPivot.position = _motograder.MoldboardSideShiftPosition;
            _motograderPartsDescriptor.BucketCenterCylinderBase.position = _motograder.BucketCenterCylinder.position;
            _motograderPartsDescriptor.BucketCenterCylinderTop.position = _motograder.BucketCenterPiston.position;
            // The center cylinder's base is placed at the controller's cylinder transform and its
            // top at the piston; the base then faces the piston so the pair spans the gap between
            // them.
            _motograderPartsDescriptor.BucketCenterCylinderBase.LookAt(_motograder.BucketCenterPiston);
            
            UpdateCylinder(_motograderPartsDescriptor.LeftLiftCylinder);
            UpdateCylinder(_motograderPartsDescriptor.RightLiftCylinder);
            UpdateCylinder(_motograderPartsDescriptor.DrawbarShiftCylinder);
            
            _motograderPartsDescriptor.RipperLiftPivot.localRotation = _ripper.LiftLocalRotation; 
            _motograderPartsDescriptor.RipperTiltPivot.localRotation = _ripper.TiltLocalRotation;
            
            // The bottom lift pivot faces its link, using the front cabin's up to fix roll. This
            // runs after the ripper pivot rotations above, so the link is read where those
            // rotations leave it.
            _motograderPartsDescriptor.RipperBottomLiftPivot.rotation = 
                    Quaternion.LookRotation(
                                            _motograderPartsDescriptor.RipperBottomLiftLink.position - 
                                            _motograderPartsDescriptor.RipperBottomLiftPivot.position, 
                                            _motograderPartsDescriptor.FrontCabin.up);
            UpdateCylinder(_motograderPartsDescriptor.RipperUpperCylinder);
        }
    }
}

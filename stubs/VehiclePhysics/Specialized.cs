// Stand-in for Vehicle Physics Pro's specialized vehicles (tracked and hydraulic controllers, dumper, excavator, motor grader) and its UI slider: inputs and positions are kept, nothing moves.
using System;
using UnityEngine;

namespace VehiclePhysics.Specialized
{
    public class VPTrackedVehicleController : VehicleBase
    {
        public float leftTrackInput, rightTrackInput, maxTrackRpm;
        public Collider leftTrackCollider, rightTrackCollider;
    }

    public class VPHydraulicTrackedVehicleController : VPTrackedVehicleController { public float fastIdleRpm; }
    public class VPBulldozerController : VPHydraulicTrackedVehicleController { }

    public class DumperControl : VehicleBehaviour
    {
        public VPVehicleJoint dumpBodyJoint;
        public float input, position, extendRate = 0.1f, contractRate = 0.1f;
    }

    public class DumperControlInput : VehicleBehaviour { }

    public class ExcavatorControl : VehicleBehaviour
    {
        public VPVehicleJoint boomJoint, stickJoint, bucketJoint, swingJoint, sideshiftJoint;
        public float boomInput, stickInput, bucketInput, swingInput, sideshiftInput;
        public float boomPosition, stickPosition, bucketPosition, swingPosition, sideshiftPosition;
        public float boomRate = 1f, stickRate = 1f, bucketRate = 1f, swingRate = 1f;
    }

    public class MotorGraderControl : VehicleBehaviour
    {
        [Serializable] public class LinearActuator { public VPVehicleJoint joint; public float position, minPosition = -1f, maxPosition = 1f; }
        [Serializable] public class RotaryActuator { public VPVehicleJoint joint; public float angle, minAngle = -45f, maxAngle = 45f; }
        public RotaryActuator articulation = new RotaryActuator(), circleRotation = new RotaryActuator(), moldboardTip = new RotaryActuator();
        public LinearActuator drawbarShift = new LinearActuator(), moldboardSideShift = new LinearActuator();
    }
}

namespace VehiclePhysics.UI
{
    public class SetableSlider : UnityEngine.UI.Slider { }
}

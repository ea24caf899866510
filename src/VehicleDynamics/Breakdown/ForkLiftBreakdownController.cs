/*
 * Lists the faults a forklift's breakdown controller carries, including lift-specific hydraulic
 * and joystick faults and battery faults.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class ForkLiftBreakdownController : BaseBreakdownController
    {
        /// <summary>
        /// Uses the generic engine, steering and brake variants; EngineFailureGeneric works by
        /// blocking fuel flow.
        /// </summary>
        [SerializeField]
        protected EngineFailureGeneric engineFailure;
        [SerializeField]
        protected SteeringBrokenGeneric steeringBroken;
        [SerializeField]
        protected BrakeFailureGeneric brakeFailure;
        [SerializeField] 
        protected NoFuel noFuel;
        /// <summary>
        /// Break lowers the lifter's hydraulic effectiveness to the configured fraction, and a
        /// repair puts it back to 1.
        /// </summary>
        [SerializeField]
        protected ForkliftHydraulicFailure hydraulicFailure;
        [SerializeField]
        protected LightsFailure lightsFailure;
        [SerializeField]
        protected RightMirrorsBroken rightMirrorBroken;
        [SerializeField]
        protected LeftMirrorsBroken leftMirrorBroken;
        [SerializeField]
        protected RotaryLightFailure rotaryLightBroken;
        [SerializeField]
        protected LiftJoystickFailure _liftJoystickFailure;
        [SerializeField]
        protected EmptyBatteryFailure _emptyBatteryFailure;
        [SerializeField]
        protected BatteryOverheating _batteryOverheatingFailure;
    }
}

/*
 * Lists the faults an electric vehicle's breakdown controller carries. Each is a serialized
 * instance whose settings come from the inspector.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class ElectricBreakdownComponent : BaseBreakdownController
    {
        [SerializeField]
        protected Puncture puncture;
        [SerializeField]
        protected LeftTireBlast leftTireBlast;
        /// <summary>
        /// Uses the electric variant, which scales the vehicle controller's brake torque as well as
        /// the brake component's.
        /// </summary>
        [SerializeField]
        protected ElectricBrakeFailure brakeFailure;
        [SerializeField]
        protected GlassBroken glassBroken;
        [SerializeField]
        protected Overheating overheating;
        [SerializeField]
        protected BatteryFailure batteryFailure;
        [SerializeField]
        protected LowBatteryFailure lowBatteryFailure;
        [SerializeField]
        protected WheelMisalignment wheelMisalignment;
        [SerializeField]
        protected SuspensionFailure suspensionFailure;
        [SerializeField]
        protected LightsFailure lightsFailure;
        [SerializeField]
        protected RightMirrorsBroken rightMirrorsBroken;
        [SerializeField]
        protected LeftMirrorsBroken leftMirrorsBroken;
        [SerializeField]
        protected SteeringBroken steeringBroken;
        /// <summary>
        /// DirtyGlass schedules its own repair from the wiper setting, so this fault can clear
        /// without an explicit repair.
        /// </summary>
        [SerializeField]
        protected DirtyGlass dirtyGlass;
        [SerializeField]
        protected ASRFailure asrFailure;
        [SerializeField]
        protected ABSFailure absFailure;
        /// <summary>
        /// ESPFailure refuses to break when ESP is already disabled on the vehicle.
        /// </summary>
        [SerializeField]
        protected ESPFailure espFailure;

    }
}

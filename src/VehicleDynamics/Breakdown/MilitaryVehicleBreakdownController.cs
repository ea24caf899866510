/*
 * Lists the faults a military vehicle's breakdown controller carries. Unlike the motor-vehicle
 * set, it has ShotOnArmored and no clutch, steering, door, fifth-wheel, ASR or ESP fault.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class MilitaryVehicleBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        protected Puncture puncture;
        [SerializeField]
        protected LeftTireBlast leftTireBlast;
        [SerializeField]
        protected BrakeFailure brakeFailure;
        [SerializeField]
        protected GlassBroken glassBroken;
        [SerializeField]
        protected Overheating overheating;
        /// <summary>
        /// EngineFailure only flips the base flag and raises its events.
        /// </summary>
        [SerializeField]
        protected EngineFailure engineFailure;
        [SerializeField]
        protected NoFuel noFuel;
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
        /// <summary>
        /// DirtyGlass schedules its own repair when the wipers are on at Break time or when they
        /// start playing.
        /// </summary>
        [SerializeField]
        protected DirtyGlass dirtyGlass;
        [SerializeField]
        protected ABSFailure absFailure;
        [SerializeField]
        protected ShotOnArmored shotOnArmored;
    }
}

/*
 * Lists the faults a pickup's breakdown controller carries: the motor-vehicle set without the
 * fifth-wheel and door faults, plus TransmissionBroken.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class PickupBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        protected Puncture puncture;
        [SerializeField]
        protected BrakeFailure brakeFailure;
        [SerializeField]
        protected GlassBroken glassBroken;
        [SerializeField]
        protected Overheating overheating;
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
        /// Refuses to break on an automatic gearbox, and is disabled in Setup when there is no
        /// gearbox.
        /// </summary>
        [SerializeField]
        protected ClutchBroken clutchBroken;
        [SerializeField]
        protected SteeringBroken steeringBroken;
        /// <summary>
        /// When the wipers are on at Break, DirtyGlass repairs itself after a delay of 5 seconds
        /// minus the wiper setting.
        /// </summary>
        [SerializeField]
        protected DirtyGlass dirtyGlass;
        [SerializeField]
        protected ASRFailure asrFailure;
        [SerializeField]
        protected ABSFailure absFailure;
        /// <summary>
        /// Refuses to break when ESP is already disabled on the vehicle.
        /// </summary>
        [SerializeField]
        protected ESPFailure espFailure;
        [SerializeField]
        protected TransmissionBroken transmissionBroken;
        [SerializeField]
        protected LeftTireBlast leftTireBlast;
    }
}

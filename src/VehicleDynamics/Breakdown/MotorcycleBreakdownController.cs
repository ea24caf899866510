/*
 * Lists the faults a motorcycle's breakdown controller carries, with separate front and rear brake
 * faults in place of a single brake failure.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class MotorcycleBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        private Puncture puncture;
        [SerializeField]
        private SuspensionFailure suspensionFailure;
        [SerializeField]
        private NoFuel noFuel;
        [SerializeField]
        private Overheating overheating;
        [SerializeField]
        private LightsFailure lightsFailure;
        [SerializeField]
        private LeftMirrorsBroken leftMirrorsBroken;
        [SerializeField]
        private RightMirrorsBroken rightMirrorsBroken;
        /// <summary>
        /// ClutchBroken disables itself in Setup when the vehicle has no gearbox.
        /// </summary>
        [SerializeField]
        private ClutchBroken clutchBroken;
        [SerializeField]
        private EngineFailure engineFailure;
        /// <summary>
        /// Uses DirtyWindshieldOnScreen, which shares Id.DirtyGlass with DirtyGlass, so adding a
        /// DirtyGlass here would put two faults under one Id.
        /// </summary>
        [SerializeField]
        private DirtyWindshieldOnScreen dirtyGlass;
        [SerializeField]
        private ABSFailure absFailure;
        [SerializeField]
        private ASRFailure asrFailure;
        [SerializeField]
        private FrontBrakeFailure frontBrakeFailure;
        [SerializeField]
        private RearBrakeFailure rearBrakeFailure;
    }
}

/*
 * Lists the faults a machinery vehicle's breakdown controller carries: cab faults such as mirrors
 * and glass, plus engine, fuel, track-tension and fluid pressure or temperature faults.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class MachineryBreakdownController : BaseBreakdownController
    {
        /// <summary>
        /// The fields are protected, so a subclass can reach them; MaqSimBreakdownController holds
        /// the same fluid and track faults as private fields.
        /// </summary>
        [SerializeField]
        protected Overheating overheating;
        [SerializeField]
        protected NoFuel noFuel;
        [SerializeField]
        protected RightMirrorsBroken rightMirrorsBroken;
        [SerializeField]
        protected LeftMirrorsBroken leftMirrorsBroken;
        [SerializeField]
        protected GlassBroken glassBroken;
        [SerializeField]
        protected DirtyGlass dirtyGlass;
        /// <summary>
        /// EngineFailure has only an identity and a label, so breaking it just changes the flag and
        /// raises its events.
        /// </summary>
        [SerializeField]
        protected EngineFailure engineFailure;
        [SerializeField]
        protected HighTracksTension highTracksTension;
        [SerializeField]
        protected HighCoolingLiquidTemperature highCoolingLiquidTemperature;
        [SerializeField]
        protected LowMotorOilPreassure lowMotorOilPreassure;
        [SerializeField]
        protected HighMotorOilTemperature highMotorOilTemperature;
        [SerializeField]
        protected MissingCoolingLiquidTemperatureFeedback missingCoolingLiquidTemperatureFeedback;
        [SerializeField]
        protected LowTransmissionOilTemperature lowTransmissionOilTemperature;
        [SerializeField]
        protected HighHydraulicOilTemperature highHydraulicOilTemperature;
    }
}

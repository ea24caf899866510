/*
 * Lists the faults of the MaqSim breakdown controller: fluid temperature and pressure faults,
 * fuel, track tension and dirty glass.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class MaqSimBreakdownController : BaseBreakdownController
    {
        /// <summary>
        /// The fields are private, so a subclass cannot reach these fault instances.
        /// </summary>
        [SerializeField]
        private HighCoolingLiquidTemperature highCoolingLiquidTemperature;
        [SerializeField]
        private LowMotorOilPreassure lowMotorOilPreassure;
        [SerializeField]
        private HighMotorOilTemperature highMotorOilTemperature;
        [SerializeField]
        private MissingCoolingLiquidTemperatureFeedback missingCoolingLiquidTemperatureFeedback;
        [SerializeField]
        private LowTransmissionOilTemperature lowTransmissionOilTemperature;
        [SerializeField]
        private HighHydraulicOilTemperature highHydraulicOilTemperature;
        [SerializeField]
        private NoFuel noFuel;
        [SerializeField]
        private HighTracksTension highTracksTension;
        /// <summary>
        /// DirtyGlass clears itself after a wiper-dependent delay once the wipers run.
        /// </summary>
        [SerializeField]
        private DirtyGlass dirtyGlass;
    }
}

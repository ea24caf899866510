/*
 * Carries every motor-vehicle fault through inheritance and adds a snow-plow hydraulic fault.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class SnowRemovalVehicleBreakdownController : MotorVehicleBreakdownController
    {
        [SerializeField]
        private SnowPlowHydraulicFailure hydraulicFailure;
    }
}

/*
 * Holds a settable emergency-stop flag as a vehicle component.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class EmergencyStopDevice : BaseVehicleComponent, IEmergencyStop
    {
        public bool Stopped { get; set; }
    }
}

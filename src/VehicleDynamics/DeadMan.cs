/*
 * Holds a settable dead-man flag as a vehicle component.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class DeadMan : BaseVehicleComponent, IDeadMan
    {
        public bool IsDead { get; set; }
    }
}

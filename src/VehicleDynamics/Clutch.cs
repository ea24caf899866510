/*
 * Holds a settable normalized clutch value as a vehicle component.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class Clutch : BaseVehicleComponent, IClutch
    {
        public float NormalizedClutch { get; set; }
    }
}

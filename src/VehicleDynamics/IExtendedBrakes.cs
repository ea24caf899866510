/*
 * Adds a read-write AdditionalBrakeTorque to IVehicleBrakes.
 */
namespace VehicleDynamics
{
    public interface IExtendedBrakes : IVehicleBrakes
    {
        float AdditionalBrakeTorque { get; set; }
    }
}

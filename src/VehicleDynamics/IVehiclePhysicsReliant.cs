/*
 * Receives the VehicleBase physics instance that an implementer depends on.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IVehiclePhysicsReliant
    {
        void SetVehiclePhysics(VehicleBase vehiclebase);
    }
}

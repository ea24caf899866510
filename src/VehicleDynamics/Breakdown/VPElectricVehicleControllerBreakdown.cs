/*
 * Abstract base for breakdowns on electric vehicles. Setup stores the vehicle base, and the same
 * object cast to VPElectricVehicleController, for subclasses. The cast throws if the base is a
 * different controller type.
 */
namespace VehicleDynamics.Breakdown
{
    using VehiclePhysics;
    using VehiclePhysics.Specialized;

    public abstract class VPElectricVehicleControllerBreakdown : Breakdown
    {
        protected VPElectricVehicleController vehicleController;
        protected VehicleBase vehicleBase;

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            vehicleBase = vehicle.VehicleBase;
            vehicleController = (VPElectricVehicleController)vehicleBase;
        }
    }

}

/*
 * Abstract base that, after the common Setup, exposes the vehicle base to subclasses both as
 * VehicleBase and cast to VPVehicleController. A base of another type makes the cast throw.
 */
namespace VehicleDynamics.Breakdown
{
    using VehiclePhysics;

    public abstract class VPVehicleControllerBreakdown : Breakdown
    {
        protected VPVehicleController vehicleController;
        protected VehicleBase vehicleBase;

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            vehicleBase = vehicle.VehicleBase;
            vehicleController = (VPVehicleController)vehicleBase;
        }
    }

}

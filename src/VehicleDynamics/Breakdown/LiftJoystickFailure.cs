/*
 * Blocks the gearbox and locks the lifter's side movement while broken, and releases both on
 * repair. Both components are fetched in Setup and used without null checks, so the vehicle must
 * provide them.
 */
namespace VehicleDynamics.Breakdown
{
    using System;


    [Serializable]
    public class LiftJoystickFailure : Breakdown
    {
        private IGearbox _gearbox;
        private ILifter _lifter;

        public override Id Id => Id.LiftJoystickFailure;

        public override string Locution => "";

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            _gearbox = vehicle.GetInteriorComponent<IGearbox>();
            _lifter = vehicle.GetInteriorComponent<ILifter>();
        }

        public override void Break()
        {
            _gearbox.SetBlocked(true);
            _lifter.SetSideLocked(true); 
            
            base.Break();
        }

        public override void Repair()
        {
            _gearbox.SetBlocked(false);
            _lifter.SetSideLocked(false);

            base.Repair();
        }
    }
}

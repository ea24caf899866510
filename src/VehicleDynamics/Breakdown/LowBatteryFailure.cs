/*
 * Empties the interior battery on Break and fills it on Repair. The battery is fetched in Setup
 * and used without a check, so Setup must run first and the vehicle must have one.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class LowBatteryFailure : Breakdown
    {
        private IBattery _battery;

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            _battery = vehicle.GetInteriorComponent<IBattery>();
        }

        public override void Break()
        {
            _battery.SetEmpty();

            base.Break();
        }

        public override void Repair()
        {
            // Repair sets the battery to full rather than back to its level before Break.
            _battery.SetFull();

            base.Repair();
        }
        public override Id Id => Id.LowBatteryFailure;
        public override string Locution => "Locution_2262";
    }
}

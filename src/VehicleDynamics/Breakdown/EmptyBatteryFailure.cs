/*
 * An empty-battery fault whose Break and Repair add nothing to the base: they only set the flag
 * and raise the event.
 */
using System;
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class EmptyBatteryFailure : Breakdown
    {
        private IFuelTank _fuelTank;

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            _fuelTank = vehicle.GetInteriorComponent<IFuelTank>();
        }

        public override void Break()
        {
            base.Break();
        }

        public override void Repair()
        {
            base.Repair();
        }

        public override Id Id => Id.EmptyBatteryFailure;
        public override string Locution => "Locution_1982";
    }
}

/*
 * Marks the pickup's transmission as broken on Break and clears it on Repair, using the
 * UserVehiclePickup component found in Setup. That component is used without a check, so it must
 * exist.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using TellaDor.Vehicles;
    using VehiclePhysics;

    [Serializable]
    public class TransmissionBroken : Breakdown
    {
        private UserVehiclePickup pickUp;

        public override Id Id => Id.TransmissionBroken;

        public override string Locution => "Locution_1977";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            pickUp = userVehicle.GetComponentInVehicle<TellaDor.Vehicles.UserVehiclePickup>();
        }

        public override void Repair()
        {
            pickUp.SetBrokenTransmission(false);
            base.Repair();
        }

        public override void Break()
        {
            pickUp.SetBrokenTransmission(true);
            base.Break();
        }
    }
}

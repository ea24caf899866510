/*
 * Empties the fuel tank on Break, and on Repair sets back the fill rate saved just before
 * emptying. Each method returns early when the vehicle has no fuel tank.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class NoFuel : Breakdown
    {
        private IFuelTank fuelTank;
        private float fillRateBackUp;

        public override Id Id => Id.NoFuel;

        public override string Locution => "Locution_0057";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            fuelTank = vehicle.GetInteriorComponent<IFuelTank>();
            if (fuelTank == null)
            {
                return;
            }

            fillRateBackUp = fuelTank.FillRate;
        }

        public override void Break()
        {
            if (fuelTank == null)
            {
                return;
            }

            // The fill rate is saved again here, so Repair restores the value current at break
            // time rather than the one from Setup.
            fillRateBackUp = fuelTank.FillRate;
            fuelTank.SetEmpty();

            base.Break();
        }

        public override void Repair()
        {
            if (fuelTank == null)
            {
                return;
            }

            // Only the fill rate is restored; the fuel emptied by Break is not put back here.
            fuelTank.SetFillRate(fillRateBackUp);

            base.Repair();
        }
    }
}

/*
 * Sets the interior windshield to a shot state on Break and to a repaired state on Repair. The
 * windshield is found in Setup and used without a check.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class ShotOnArmored : Breakdown
    {
        private TellaDor.Vehicles.IWindshield windshield;

        public override Id Id => Id.ShotOnArmored;

        public override string Locution => "Locution_2281";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            windshield = userVehicle.GetComponentInVehicle<TellaDor.Vehicles.IWindshield>();
        }

        public override void Break()
        {
            windshield.SetInteriorGlassState(TellaDor.Vehicles.GLASS_STATE.SHOT);
            base.Break();
        }

        public override void Repair()
        {
            // Repair sets REPAIRED here, whereas the glass breakage fault sets NORMAL.
            windshield.SetInteriorGlassState(TellaDor.Vehicles.GLASS_STATE.REPAIRED);
            base.Repair();
        }
    }
}

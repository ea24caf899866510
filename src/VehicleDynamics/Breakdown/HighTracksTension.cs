/*
 * Blocks the tracks while the fault is active and unblocks them on repair. If the vehicle has no
 * tracks component, Setup disables the breakdown.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class HighTracksTension : Breakdown
    {
        private ITracks tracks;

        public override Id Id => Id.HighTracksTension;

        public override string Locution => "Locution_1684"; 

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            tracks = vehicle.GetInteriorComponent<ITracks>();

            // Break calls tracks without a check, so a vehicle without tracks disables this
            // breakdown here.
            if (tracks == null)
            {
                enabled = false;
            }
        }

        public override void Break()
        {
            tracks.SetBlocked(this, true);

            base.Break();
        }

        public override void Repair()
        {
            // Repair does nothing unless the fault is active.
            if (isBrokenDown)
            {
                tracks.SetBlocked(this, false);

                base.Repair();
            }
        }
    }
}

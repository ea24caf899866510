/*
 * Turns on the snow plow's hydraulic failure flag while broken and clears it at repair. The plow
 * component comes from the vehicle interior in Setup and is used without a null check.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class SnowPlowHydraulicFailure : Breakdown
    {
        private ISnowPlow snowPlowController;

        public override Id Id => Id.SnowPlowHydraulicFailure;

        public override string Locution => "Locution_0887";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            snowPlowController = vehicle.GetInteriorComponent<ISnowPlow>();
        }

        public override void Break()
        {
            snowPlowController.SetHydraulicFailure(true);

            base.Break();
        }

        public override void Repair()
        {
            snowPlowController.SetHydraulicFailure(false);

            base.Repair();
        }
    }
}

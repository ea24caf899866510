/*
 * Models motor oil overheating with the same effects as the other engine faults. Break puts the
 * hydraulic RPM control into breakdown behaviour and scales tracks and excavator to 0.2. Repair
 * reverses these, passing false and 1. Components are fetched once in Setup, and any the vehicle
 * lacks stay null and are skipped.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class HighMotorOilTemperature : Breakdown
    {
        private IHydraulicRPMControl hydraulicRPMControl;
        private ITracks tracks;
        private IExcavator excavator;

        public override Id Id => Id.HighMotorOilTemperature;

        public override string Locution => "Locution_1679";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            hydraulicRPMControl = vehicle.GetInteriorComponent<IHydraulicRPMControl>();
            tracks = vehicle.GetInteriorComponent<ITracks>();
            excavator = vehicle.GetInteriorComponent<IExcavator>();
        }

        public override void Break()
        {
            if (hydraulicRPMControl != null)
            {
                hydraulicRPMControl.SetBreakdownBehaviour(true);
            }

            if (tracks != null)
            {
                // Rate 0.2 while broken, against the 1 that Repair restores.
                tracks.SetSpeedRate(this, 0.2f);
            }

            if (excavator != null)
            {
                excavator.SetOverallSpeedRate(this, 0.2f);
            }

            base.Break();
        }

        public override void Repair()
        {
            if (hydraulicRPMControl != null)
            {
                hydraulicRPMControl.SetBreakdownBehaviour(false);
            }

            if (tracks != null)
            {
                tracks.SetSpeedRate(this, 1f);
            }

            if (excavator != null)
            {
                excavator.SetOverallSpeedRate(this, 1f);
            }

            base.Repair();
        }
    }
}

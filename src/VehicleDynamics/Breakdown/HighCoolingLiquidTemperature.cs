/*
 * Simulates a coolant temperature fault. Break puts the hydraulic RPM control into its breakdown
 * behaviour and cuts track and excavator speed rates to 0.2; Repair clears the behaviour and sets
 * both rates back to 1. Setup looks up the three interior components, and because any may be
 * missing, each call is guarded.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class HighCoolingLiquidTemperature : Breakdown
    {
        private IHydraulicRPMControl hydraulicRPMControl;
        private ITracks tracks;
        private IExcavator excavator;

        public override Id Id => Id.HighCoolingLiquidTemperature;

        public override string Locution => "Locution_1677";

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
                // Passing this keys the rate to this breakdown, and Repair later sets the same key
                // back to 1.
                tracks.SetSpeedRate(this, 0.2f);
            }

            if(excavator != null)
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
                // A rate of 1 undoes the 0.2 set in Break.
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

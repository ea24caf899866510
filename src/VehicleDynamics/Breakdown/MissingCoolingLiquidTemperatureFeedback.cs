/*
 * Applies the same engine-fault effect as the temperature and pressure breakdowns. When broken,
 * the hydraulic RPM control enters breakdown behaviour and tracks and excavator run at a speed
 * rate of 0.2 keyed to this instance. On repair, the behaviour is cleared and the rates return to
 * 1. Setup caches the three interior components, and any that are null are skipped.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class MissingCoolingLiquidTemperatureFeedback : Breakdown
    {
        private IHydraulicRPMControl hydraulicRPMControl;
        private ITracks tracks;
        private IExcavator excavator;

        public override Id Id => Id.MissingCoolingLiquidTemperatureFeedback;

        public override string Locution => "Locucion Desconocida";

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
                tracks.SetSpeedRate(this, 0.2f);
            }

            if (excavator != null)
            {
                // The excavator is throttled by the same 0.2 factor as the tracks.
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
                // Setting 1 under the same key removes the slowdown Break applied.
                excavator.SetOverallSpeedRate(this, 1f);
            }

            base.Repair();
        }
    }
}

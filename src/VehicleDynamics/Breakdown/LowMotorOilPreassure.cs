/*
 * Low motor oil pressure fault. Break sets the hydraulic RPM control's breakdown behaviour and
 * throttles tracks and excavator to 0.2 through speed rates keyed on this breakdown. Repair clears
 * the behaviour and sets both rates back to 1. Setup takes the components from the vehicle
 * interior, and each call is guarded because a vehicle may lack any of them.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class LowMotorOilPreassure : Breakdown
    {
        private IHydraulicRPMControl hydraulicRPMControl;
        private ITracks tracks;
        private IExcavator excavator;

        public override Id Id => Id.LowMotorOilPreassure;

        public override string Locution => "Locution_1678";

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
                // The excavator's overall rate gets the same 0.2 factor as the tracks.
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

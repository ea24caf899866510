/*
 * Hydraulic oil temperature breakdown that only supplies its id and locution key.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class HighHydraulicOilTemperature : Breakdown
    {
        public override Id Id => Id.HighHydraulicOilTemperature;

        public override string Locution => "Locution_1682";
    }
}

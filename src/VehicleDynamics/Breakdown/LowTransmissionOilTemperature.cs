/*
 * Low transmission oil temperature breakdown that defines only its id and locution key.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class LowTransmissionOilTemperature : Breakdown
    {
        public override Id Id => Id.LowTransmissionOilTemperature;

        public override string Locution => "Locution_1681";
    }
}

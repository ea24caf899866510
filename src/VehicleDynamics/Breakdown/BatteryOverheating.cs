/*
 * Breakdown with no behaviour of its own beyond its Id and locution key.
 */
using System;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class BatteryOverheating : Breakdown
    {
        public override Id Id => Id.BatteryOverheating;

        public override string Locution => "Locution_1981";
    }
}

/*
 * Breakdown with no behaviour of its own beyond its Id and locution key.
 */
using System;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class BatteryFailure : Breakdown
    {
        public override Id Id => Id.BatteryFailure;

        public override string Locution => "Locution_0050";
    }
}

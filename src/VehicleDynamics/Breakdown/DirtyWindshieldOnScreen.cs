/*
 * A fault with only an identity and a label; it shares DirtyGlass's Id and locution.
 */
using System;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class DirtyWindshieldOnScreen : Breakdown
    {
        public override Id Id => Id.DirtyGlass;
        public override string Locution => "Locution_1975";
    }
}

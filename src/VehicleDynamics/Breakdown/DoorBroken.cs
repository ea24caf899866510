/*
 * A door fault whose Break and Repair only pass through to the base, so a repair also raises
 * OnRepair when the door was not broken.
 */
using System;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class DoorBroken : Breakdown
    {
        public override Id Id => Id.DoorBroken;
        public override string Locution => "Locution_0054";

        public override void Repair()
        {
            base.Repair();
        }

        public override void Break()
        {
            base.Break();
        }
    }
}

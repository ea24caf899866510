/*
 * Weakens the forklift lifter's hydraulics while broken by setting its effectiveness to a
 * configured fraction, and restores full effectiveness at repair.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class ForkliftHydraulicFailure : Breakdown
    {
        public override Id Id => Id.ForkliftHydraulicFailure;
        public override string Locution => "";
        /// <summary>
        /// The fraction kept while broken, from 0 to 1. With 0.3, the lifter runs at 0.3 until
        /// Repair sets it to 1.
        /// </summary>
        [SerializeField, Range(0f,1f)]
        private float HydraulicEffectiveness;
        private ILifter lifter;
        
        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            lifter = vehicle.GetInteriorComponent<ILifter>();
        }

        public override void Break()
        {
            lifter.HydraulicEffectiveness = HydraulicEffectiveness;
            base.Break();
        }

        public override void Repair()
        {
            lifter.HydraulicEffectiveness = 1;
            base.Repair();
        }
    }
}

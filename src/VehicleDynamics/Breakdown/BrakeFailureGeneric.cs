/*
 * Weakens the brakes through the brakes component's Effectiveness value alone. Break applies the
 * configured fraction, between 0 and 1. Repair restores 1, which is full effectiveness. Setup must
 * run first to fetch the component. Repeated Break calls write the same fraction and don't
 * compound.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class BrakeFailureGeneric : Breakdown
    {
        public override Id Id => Id.BrakeFailure;

        public override string Locution => "Locution_0043";

        [SerializeField]
        [Range(0, 1)]
        private float brakeEffectiveness;

        protected IVehicleBrakes brakes;

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
        }

        public override void Break()
        {
            SetBrakeEffectiveness(brakeEffectiveness);

            base.Break();
        }

        public override void Repair()
        {
            SetBrakeEffectiveness(1f);

            base.Repair();
        }

        private void SetBrakeEffectiveness(float newValue)
        {
            brakes.Effectiveness = newValue;
        }
    }
}

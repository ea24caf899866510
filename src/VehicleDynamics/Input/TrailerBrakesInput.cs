/*
 * Handles a trailer's separate brake axis on top of the normal brake axis. Init casts the vehicle
 * to Trailer, so any other vehicle type throws InvalidCastException. Braking runs only in
 * FixedUpdate, because Update is overridden as empty.
 */
using Rewired;
using TellaDor.Services;
using System;
using UnityEngine;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class TrailerBrakesInput : BrakesInput
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int trailerBrakeAxis = 119;

        private Trailer trailer;
        private IVehicleInput vehicleInput;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            trailer = (Trailer)v;
            vehicleInput = trailer.GetInteriorComponent<IVehicleInput>();
        }

        public override void FixedUpdate()
        {
            SetBrake();
        }

        public override void Update() { }

        protected override void SetBrake()
        {
            float effValue = inputService.GetAxis(trailerBrakeAxis);
            // The trailer axis alone drives the trailer brake.
            vehicleInput.SetTrailerBrake(effValue);

            float normalEffValue = inputService.GetAxis(brakeAxis);
            // The stored state is the stronger of the two axes. For example, trailer 0.3 and
            // normal 0.7 store 0.7.
            float stateValue = Mathf.Max(effValue, normalEffValue);

            int state = Utils.Float2ODBII(stateValue);
            SetValue(2, state);
        }
    }
}

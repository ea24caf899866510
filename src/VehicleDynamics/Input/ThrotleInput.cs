/*
 * Forwards the throttle axis to the vehicle's throttle component every physics step. SetThrotle is
 * the override point for subclasses that need other throttle handling.
 */
using Rewired;
using TellaDor.Services;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class ThrotleInput : VehicleComponentInput<IVehicleThrotle>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int throtleAxis = 26;

        private VehiclePhysics.VehicleBase vehicleBase;
        private IVehicleThrotle throtle;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // Keeps the component resolved by the base Init under a throttle-specific name.
            throtle = component;
            vehicleBase = v.VehicleBase;
        }

        public override void FixedUpdate()
        {
            SetThrotle();
        }

        protected virtual void SetThrotle()
        {
            // The raw axis value is passed on without any deadzone or scaling.
            throtle.SetThrotleInput(inputService.GetAxis(throtleAxis));
        }
    }
}

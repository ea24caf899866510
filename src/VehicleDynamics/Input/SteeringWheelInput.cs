/*
 * Forwards the steering axis to the vehicle's steering-wheel component. Init passes deadZone, bias
 * and scale to the component once. FixedUpdate then sends the raw axis value every physics step
 * while enabled.
 */
using Rewired;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class SteeringWheelInput : VehicleComponentInput<ISteeringWheelComponent>
    {
        [Range(0, 1)]
        public float deadZone = 0.02f;
        [Range(0, 1)]
        public float bias = 0.5f;
        public bool scale = true;

        [ActionIdProperty(typeof(RewiredActions))]
        public int wheelInput = 28;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);

            // The tuning is handed over only here. Inspector changes after Init don't reach the
            // component.
            component.Init(deadZone, bias, scale);
        }

        public override void FixedUpdate()
        {
            if (!enabled)
            {
                return;
            }

            float steeringInput = inputService.GetAxis(wheelInput);
            component.SetInput(steeringInput);
        }
    }
}

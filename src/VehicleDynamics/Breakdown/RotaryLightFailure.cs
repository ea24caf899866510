/*
 * Disables the rotary light on Break and re-enables it on Repair through an injected lights
 * controller. Unlike the lights failure, it calls the controller without null or readiness checks.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;
    using Zenject;

    [Serializable]
    public class RotaryLightFailure : Breakdown
    {
        [Inject]
        private IVehicleLightsController _lightsController;
        public override Id Id => Id.RotaryLightFailure;

        public override string Locution => "";

        public override void Break()
        {
            _lightsController.SetLightEnabled(VehicleLightsController.LightID.Rotary, false);
            base.Break();
        }

        public override void Repair()
        {
            _lightsController.SetLightEnabled(VehicleLightsController.LightID.Rotary, true);
            base.Repair();
        }
        
    }
}

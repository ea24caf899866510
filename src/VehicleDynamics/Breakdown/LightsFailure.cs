/*
 * Turns off the dipped beam, full beam and both work lights on Break, and turns them back on at
 * Repair, using a lights controller injected by Zenject. Both methods act only when the controller
 * exists and reports ready. Otherwise they return without touching the lights or calling the base
 * method.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;
    using Zenject;

    [Serializable]
    public class LightsFailure : Breakdown
    {
        /// <summary>
        /// Null until Zenject injects it, which the null checks in Break and Repair cover.
        /// </summary>
        [Inject]
        private IVehicleLightsController lightsController;
        public override Id Id => Id.LightsFailure;

        public override string Locution => "Locution_1440";

        public override void Repair()
        {
            // base.Repair sits inside this check, so it is skipped together with the lights when
            // the controller is missing or not ready.
            if (lightsController != null && lightsController.IsReady == true)
            {
                lightsController.SetLightEnabled(VehicleLightsController.LightID.DippedBeam, true);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FullBeam, true);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FrontWorkLight, true);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.BackWorkLight, true);
                base.Repair();
            }
           
        }

        public override void Break()
        {
            if (lightsController != null && lightsController.IsReady == true)
            {
                lightsController.SetLightEnabled(VehicleLightsController.LightID.DippedBeam, false);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FullBeam, false);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FrontWorkLight, false);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.BackWorkLight, false);
                base.Break();
            }
        }
    }
}

/*
 * Forwards one maneuver axis to the vehicle's maneuver component on every Update, after Init has
 * looked up that component.
 */
namespace VehicleDynamics.Input
{
    using System;
    using TellaDor.Services;
    using UnityEngine;
    using VehicleDynamics;

    [Serializable]
    public class ManeuverInput : BaseInputModule
    {
        private IManeuver maneuverController;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int maneuverId = 235;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            maneuverController = v.GetInteriorComponent<IManeuver>();
        }

        public override void Update()
        {
            // The raw axis value is passed with no threshold or scaling.
            var value = inputService.GetAxis(maneuverId);

            maneuverController.SetInput(value);
        }
    }
}

/*
 * Copies two lean axes, one from seat sensors and one from an inclinometer, into the vehicle's
 * motorcycle lean component on every Update. Init must run first to look up that component.
 */
namespace VehicleDynamics.Input
{
    using System;
    using TellaDor.Services;
    using UnityEngine;
    using VehicleDynamics;

    [Serializable]
    public class LeanInput : BaseInputModule
    {
        private IMotorcycleLean leanController;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int leanBasedOnSeatSensorsId = 230;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int leanBasedOnInclinometerId = 395;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            leanController = v.GetInteriorComponent<IMotorcycleLean>();
        }

        /// <summary>
        /// Both values are overwritten each frame, so the component holds the readings from the
        /// last Update.
        /// </summary>
        public override void Update()
        {
            var value = inputService.GetAxis(leanBasedOnSeatSensorsId);

            leanController.LeanBasedOnSeatSensors = value;

            var value1 = inputService.GetAxis(leanBasedOnInclinometerId);

            leanController.LeanBasedOnInclinometer = value1;
        }
    }
}

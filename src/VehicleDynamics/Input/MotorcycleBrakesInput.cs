/*
 * Reads separate front and rear brake axes on every physics step and hands each one to the
 * matching setter of the vehicle brake component.
 */
namespace VehicleDynamics.Input
{
    using System;
    using UnityEngine;

    [Serializable]
    public class MotorcycleBrakesInput : VehicleComponentInput<IVehicleBrakes>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int frontBrakeId = 231;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int rearBrakeId = 232;

        /// <summary>
        /// The front brake is set before the rear. Each setter receives the raw axis value with no
        /// threshold.
        /// </summary>
        public override void FixedUpdate()
        {
            SetFrontBrake();
            SetRearBrake();
        }

        private void SetFrontBrake()
        {
            float value = inputService.GetAxis(frontBrakeId);

            component.SetFrontBrakeInput(value);
        }

        private void SetRearBrake()
        {
            float value = inputService.GetAxis(rearBrakeId);

            component.SetRearBrakeInput(value);
        }
    }
}

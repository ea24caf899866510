/*
 * Combines two throttle axes by taking the larger value each frame and writing it into the vehicle
 * physics input channel. Init casts the vehicle to Vehicle, so any other IVehicle type throws
 * InvalidCastException.
 */
using Rewired;
using TellaDor.Services;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class TwoThrottleModesInput : BaseInputModule
    {
        [FormerlySerializedAs("FirstThrottleInputId")]
        [ActionIdProperty(typeof(RewiredActions))]
        public int firstThrottleInputId = 26;

        [FormerlySerializedAs("SecondThrottleInputId")]
        [ActionIdProperty(typeof(RewiredActions))]
        public int secondThrottleInputId = 278;

        private VehiclePhysics.VehicleBase vehicleBase;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            vehicleBase = ((Vehicle)v).VehicleBase;
        }

        public override void Update()
        {
            float thrValue = inputService.GetAxis(firstThrottleInputId);
            float constantThrValue = inputService.GetAxis(secondThrottleInputId);

            // For example, 0.4 on the first axis and 0.6 on the second give 0.6. That value is
            // converted with Float2ODBII before it is stored.
            int state = Utils.Float2ODBII(Mathf.Max(thrValue, constantThrValue));
            vehicleBase.data.Set(VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Throttle, state);
        }
    }
}

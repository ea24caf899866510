/*
 * Feeds the handlebar steering axis into the motorcycle lean component's steer input on every
 * physics step.
 */
namespace VehicleDynamics.Input
{
    using System;
    using UnityEngine;
    using VehiclePhysics;

    [Serializable]
    public class MotorBikeHandleBarInput : BaseInputModule
    {
        /// <summary>
        /// This field has no initializer, so action 0 is read unless it is set in the inspector.
        /// </summary>
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int inputActionId;

        [ConstPopup(typeof(InputData))]
        public int axisId;
        private IMotorcycleLean _leanController;


        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            _leanController = v.GetInteriorComponent<IMotorcycleLean>();
        }

        /// <summary>
        /// Runs in FixedUpdate, so the steer input is refreshed at physics rate rather than once
        /// per frame.
        /// </summary>
        public override void FixedUpdate()
        {
            var axis = inputService.GetAxis(inputActionId);
            _leanController.SteerInput = axis;
        }
    }
}

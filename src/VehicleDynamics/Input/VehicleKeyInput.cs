/*
 * Turns two key buttons into an ignition state and pushes it to the ignition controller every
 * physics step.
 */
using Rewired;
using TellaDor.Services;
using System;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class VehicleKeyInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int key1Button = 30;
        [ActionIdProperty(typeof(RewiredActions))]
        public int key2Button = 31;

        protected IIgnitionController ignitionController;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            ignitionController = v.GetInteriorComponent<IIgnitionController>();
        }

        public override void FixedUpdate()
        {
            IgnitionState key1Value = GetKeyStatus();
            ignitionController.SetKeyStatus(key1Value);
        }

        protected IgnitionState GetKeyStatus()
        {
            bool key2 = inputService.GetButton(key2Button);
            bool key1 = inputService.GetButton(key1Button);

            // Key1 gates everything: without it the state is Off, even when key2 is held. Key1
            // alone gives Drive, and both keys give Ignite.
            if (!key1)
            {
                return IgnitionState.Off;
            }
            else if(!key2)
            {
                return IgnitionState.Drive;
            }
            else
            {
                return IgnitionState.Ignite;
            }
        }
    }
}

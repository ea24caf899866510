/*
 * Runs a single caller-supplied action each time one configured button is pressed, subscribing in
 * Init and unsubscribing in Dispose.
 */
using UnityEngine;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ButtonInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int inputActionId;

        System.Action action;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            inputService.SubscribeButtonPressed(OnButtonPressed, inputActionId);
        }

        public void SetAction(System.Action action)
        {
            this.action = action;
        }

        void OnButtonPressed(InputEventData obj)
        {
            // The action is invoked without a null check, so SetAction must be called before the
            // first press. A later SetAction replaces the previous action.
            action.Invoke();
        }

        public override void Dispose()
        {
            inputService.UnsubscribeButtonPressed(OnButtonPressed, inputActionId);
        }
    }
}

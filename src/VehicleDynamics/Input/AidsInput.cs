/*
 * Drives the vehicle's driving aids (ABS, ASR, ESP and differential lock) from input buttons. Init
 * fetches the IAids component, subscribes one handler per button to both press and release, and
 * registers for the vehicle-ready callback. Each handler reads the button's live state instead of
 * trusting the event, so the aid always mirrors whether the button is held. When the vehicle
 * becomes ready, the current button positions can be applied once. Dispose removes the button
 * subscriptions.
 */
using System;
using Rewired;
using Zenject;
using IInputService = TellaDor.Services.IInputService;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class AidsInput : BaseInputModule
    {
        /// <summary>
        /// Set in Init. Every handler dereferences it, so no input event may arrive before Init.
        /// </summary>
        private IAids aids;
        [Inject] private IVehicleService vehicleService;

        [ActionIdProperty(typeof(RewiredActions))]
        public int abs = 64;
        [ActionIdProperty(typeof(RewiredActions))]
        public int differentialLock = 67;

        [ActionIdProperty(typeof(RewiredActions))]
        public int esp = 66;
        [ActionIdProperty(typeof(RewiredActions))]
        public int asr = 65;

        /// <summary>
        /// When true, the button states seen at vehicle-ready time are pushed into the aids. This
        /// lets a switch that is already held at start take effect.
        /// </summary>
        public bool overrideWithFirstInput = true;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            aids = v.GetInteriorComponent<IAids>();
            // The same handler is bound to press and release. It reads GetButton itself, so on
            // release it sees false and turns the aid back.
            inputService.SubscribeButtonPressed(AbsPressed, abs);
            inputService.SubscribeButtonReleased(AbsPressed, abs);
            inputService.SubscribeButtonPressed(DifferentialLockPressed, differentialLock);
            inputService.SubscribeButtonReleased(DifferentialLockPressed, differentialLock);
            inputService.SubscribeButtonPressed(EspPressed, esp);
            inputService.SubscribeButtonReleased(EspPressed, esp);
            inputService.SubscribeButtonPressed(AsrPressed, asr);
            inputService.SubscribeButtonReleased(AsrPressed, asr);

            // Ready may come after Init. Syncing here instead of in Init means the aids component
            // gets its state once the vehicle can accept it.
            vehicleService.SubscribeVehicleReady(OverrideWithFirstInput);
        }

        private void OverrideWithFirstInput()
        {
            if (CheckIfOverrideWithFirstInput())
            {
                // ABS and ASR are inverted: a held button means the aid is off. The differential
                // lock below is direct: held means locked. ESP is not set at this point.
                aids.SetAbsActive(!inputService.GetButton(abs));
                aids.SetAsrActive(!inputService.GetButton(asr));
                aids.SetDifferentialLockActive(inputService.GetButton(differentialLock));
            }
        }

        private bool CheckIfOverrideWithFirstInput()
        {
            return overrideWithFirstInput;
        }

        /// <summary>
        /// Unlike the others, ABS goes through SetAbsInput rather than SetAbsActive, so the IAids
        /// implementation decides how the raw input maps to ABS state.
        /// </summary>
        private void AbsPressed(InputEventData obj)
        {
            bool isOn = !inputService.GetButton(abs);
            aids.SetAbsInput(isOn);
        }

        private void DifferentialLockPressed(InputEventData obj)
        {
            bool isOn = inputService.GetButton(differentialLock);
            aids.SetDifferentialLockActive(isOn);
        }

        private void EspPressed(InputEventData obj)
        {
            bool isOn = !inputService.GetButton(esp);
            aids.SetEspActive(isOn);
        }

        private void AsrPressed(InputEventData obj)
        {
            bool isOn = !inputService.GetButton(asr);
            aids.SetAsrActive(isOn);
        }

        /// <summary>
        /// The null guard covers a module disposed without Init, whose inputService was never
        /// assigned.
        /// </summary>
        public override void Dispose()
        {
            if (inputService != null)
            {
                inputService.UnsubscribeButtonPressed(AbsPressed, abs);
                inputService.UnsubscribeButtonReleased(AbsPressed, abs);
                inputService.UnsubscribeButtonPressed(DifferentialLockPressed, differentialLock);
                inputService.UnsubscribeButtonReleased(DifferentialLockPressed, differentialLock);
                inputService.UnsubscribeButtonPressed(EspPressed, esp);
                inputService.UnsubscribeButtonReleased(EspPressed, esp);
                inputService.UnsubscribeButtonPressed(AsrPressed, asr);
                inputService.UnsubscribeButtonReleased(AsrPressed, asr);
            }
        }
    }
}

/*
 * Links tire-inflation controls to the vehicle's tire pressure emulator component. Three on/off
 * controls (system enable, load, stand-by) are subscribed to both press and release, and each
 * handler writes the button's live state. Four pressure presets (road, trail, sand, critic) are
 * subscribed to press only, so the last preset pressed stays selected after its button is let go.
 * Init starts with the system disabled, whatever the enable button's current position.
 */
using Rewired;
using VehicleDynamics.ComponentBasedModel;
using Zenject;
using IInputService = TellaDor.Services.IInputService;

namespace VehicleDynamics.Input
{
    public class AutomaticInflationTireInput : VehicleComponentInput<ITirePressureEmulatorComponent>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int inflationOn = 571;
        [ActionIdProperty(typeof(RewiredActions))]
        public int roadTirePressure = 576;
        [ActionIdProperty(typeof(RewiredActions))]
        public int trailTirePressure = 577;
        [ActionIdProperty(typeof(RewiredActions))]
        public int sandTirePressure = 578;
        [ActionIdProperty(typeof(RewiredActions))]
        public int criticTirePressure = 570;
        [ActionIdProperty(typeof(RewiredActions))]
        public int inflationLoad = 574;
        [ActionIdProperty(typeof(RewiredActions))]
        public int inflationStandBy = 575;



        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // The system starts off even if the enable button is already held. It turns on only
            // when an inflationOn press or release event next reads the button as held.
            component.SetEnableSystem(false);
        }

        /// <summary>
        /// The toggles are bound to press and release because their handlers read GetButton. The
        /// presets are bound to press only, since releasing a preset button should not undo the
        /// choice.
        /// </summary>
        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(SetEnableSystem, inflationOn);
            inputService.SubscribeButtonReleased(SetEnableSystem, inflationOn);
            inputService.SubscribeButtonPressed(SetInflationLoad, inflationLoad);
            inputService.SubscribeButtonReleased(SetInflationLoad, inflationLoad);
            inputService.SubscribeButtonPressed(SetInflationStandBy, inflationStandBy);
            inputService.SubscribeButtonReleased(SetInflationStandBy, inflationStandBy);
            inputService.SubscribeButtonPressed(RoadTirePressurePressed, roadTirePressure);
            inputService.SubscribeButtonPressed(TrailTirePressurePressed, trailTirePressure);
            inputService.SubscribeButtonPressed(SandTirePressurePressed, sandTirePressure);
            inputService.SubscribeButtonPressed(CriticTirePressurePressed, criticTirePressure);
        }

        /// <summary>
        /// This must mirror SubscribeToInputEvents exactly, pairing each handler with the same
        /// action id and event kind, or stale handlers stay registered.
        /// </summary>
        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(SetEnableSystem, inflationOn);
            inputService.UnsubscribeButtonReleased(SetEnableSystem, inflationOn);
            inputService.UnsubscribeButtonPressed(SetInflationLoad, inflationLoad);
            inputService.UnsubscribeButtonReleased(SetInflationLoad, inflationLoad);
            inputService.UnsubscribeButtonPressed(SetInflationStandBy, inflationStandBy);
            inputService.UnsubscribeButtonReleased(SetInflationStandBy, inflationStandBy);
            inputService.UnsubscribeButtonPressed(RoadTirePressurePressed, roadTirePressure);
            inputService.UnsubscribeButtonPressed(TrailTirePressurePressed, trailTirePressure);
            inputService.UnsubscribeButtonPressed(SandTirePressurePressed, sandTirePressure);
            inputService.UnsubscribeButtonPressed(CriticTirePressurePressed, criticTirePressure);
        }

        /// <summary>
        /// On release GetButton returns false, so letting go of the enable button disables the
        /// system again.
        /// </summary>
        private void SetEnableSystem(InputEventData obj)
        {
            component.SetEnableSystem(inputService.GetButton(inflationOn));
        }
        
        /// <summary>
        /// Pressing several presets in turn simply overwrites the selection. For example, Road then
        /// Sand leaves Sand selected.
        /// </summary>
        private void RoadTirePressurePressed(InputEventData obj)
        {
            component.SetInput(TirePressureEmulatorComponent.TirePressureType.Road);
        }

        private void TrailTirePressurePressed(InputEventData obj)
        {
            component.SetInput(TirePressureEmulatorComponent.TirePressureType.Trail);
        }

        private void SandTirePressurePressed(InputEventData obj)
        {
            component.SetInput(TirePressureEmulatorComponent.TirePressureType.Sand);
        }

        private void CriticTirePressurePressed(InputEventData obj)
        {
            component.SetInput(TirePressureEmulatorComponent.TirePressureType.Critic);
        }

        /// <summary>
        /// Like the enable control, load and stand-by each follow their button: true while held,
        /// false after release.
        /// </summary>
        private void SetInflationLoad(InputEventData obj)
        {
            component.SetInflationLoad(inputService.GetButton(inflationLoad));
        }

        private void SetInflationStandBy(InputEventData obj)
        {
            component.SetInflationStandBy(inputService.GetButton(inflationStandBy));
        }
    }
}

/*
 * Plays horn sounds on the main vehicle from one input button: pressing plays the horn-on event
 * and releasing plays the horn-off event. Services arrive through the injected Construct method.
 * InitManager subscribes both handlers to the button. FinalizeManager stops the held sound,
 * unsubscribes both handlers and then runs the base finalization.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class HornAudioManager : BaseAudioManager
    {
        private IVehicleService _vehicleService;
        private IInputService _inputService;

        private PlayingAudioId _horn;

        [Inject]
        public void Construct(IVehicleService vehicleService, IInputService inputService)
        {
            _vehicleService = vehicleService;
            _inputService = inputService;
        }

        protected override void InitManager()
        {
            // Without an input service no handlers are attached, so the horn stays silent for this
            // instance.
            if (_inputService.IsNull())
            {
                return;
            }

            _inputService.SubscribeButtonPressed(HornActive, (int)CustomInputTags.BocinaDer);
            _inputService.SubscribeButtonReleased(HornInactive, (int)CustomInputTags.BocinaDer);
        }

        private void HornActive(InputEventData obj)
        {
	        _horn = PlayEvent(AudioConstants.Event.Horn_On, _vehicleService.MainVehicle.Model3D);
        }

        private void HornInactive(InputEventData obj)
        {
            // The handle is overwritten with the off event, so the stop at finalize targets the
            // most recent horn sound, not the on sound.
            _horn = PlayEvent(AudioConstants.Event.Horn_Off, _vehicleService.MainVehicle.Model3D);
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref _horn);

            _inputService.UnsubscribeButtonPressed(HornActive, (int)CustomInputTags.BocinaDer);
            _inputService.UnsubscribeButtonReleased(HornInactive, (int)CustomInputTags.BocinaDer);

            base.FinalizeManager();
        }
    }
}

/*
 * Posts Reverse_On and Reverse_Off on the edges of reverse motion for tracked vehicles, with the
 * same engine and _isReversing logic as ReverseGearAudioManager. The reverse test is chosen once
 * in the vehicle-ready callback and stored in a delegate that UpdateManager calls every frame, so
 * it needs that callback to have run.
 */
namespace TellaDor.Services.Audio.Managers
{
	using System;

	using UnityEngine;

	using VehicleDynamics;

	using Zenject;
	public class TracksReverseGearAudioManager : BaseAudioManager
	{
		[Inject]
		private IVehicleService _vehicleService;

		private IEngine _engine;

		private bool _isReversing;
		private ITracks _trackController;
		private IGearbox gearbox;

		private Func<bool> areTracksInReverseMode;
		protected override void InitManager()
		{
			_vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

        protected override void UpdateManager()
        {
            if (!_engine.IsWorking())
            {
                if (_isReversing)
                {
                    PlayEvent(AudioConstants.Event.Reverse_Off, _vehicleService.MainVehicle.Model3D);
                }
                _isReversing = false;
                return;
            }

            if (areTracksInReverseMode())
            {
                if (_isReversing)
                {
                    return;
                }

                PlayEvent(AudioConstants.Event.Reverse_On, _vehicleService.MainVehicle.Model3D.gameObject);
                _isReversing = true;
            }
            else
            {
                if (_isReversing)
                {
                    PlayEvent(AudioConstants.Event.Reverse_Off, _vehicleService.MainVehicle.Model3D);
                }
                _isReversing = false;
            }
        }

		private void OnVehicleReady()
		{
            _trackController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ITracks>();
			gearbox = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
			_engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();

            // A gearbox, when present, decides reverse; otherwise both track inputs must be
            // negative.
            areTracksInReverseMode = gearbox != null ? new Func<bool>(AreTracksInReverseModeWithGearBox) : new Func<bool>(AreTracksInReverseModeWithTracks);
        }
        private bool AreTracksInReverseModeWithGearBox()
        {
            // The gearbox's automatic mode is converted to the vehicle-physics gear type before
            // comparing with R.
            return gearbox.GetAutomaticMode().ToVPAutomaticGear() == VehiclePhysics.Gearbox.AutomaticGear.R;
        }

        private bool AreTracksInReverseModeWithTracks()
        {
            // Both tracks must run backwards: left -0.5 and right -0.3 count as reverse, while
            // -0.5 and 0.4, a spin on the spot, do not.
            return _trackController.LeftTrack < 0f && _trackController.RightTrack < 0f;
        }
	}
}

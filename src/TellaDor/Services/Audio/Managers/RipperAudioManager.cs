/*
 * Plays stabilizer sounds on the main vehicle's model while the ripper's lift or tilt input is
 * nonzero, each input with its own Stabilizer_On handle and playing flag. When the engine stops
 * with either sound active, both are stopped and Stabilizer_Off plays once. Components and the
 * model are cached in the vehicle-ready callback, which UpdateManager needs to have run.
 */
namespace TellaDor.Services.Audio.Managers
{
	using UnityEngine;

	using VehicleDynamics;

	using Zenject;
	public class RipperAudioManager : BaseAudioManager
	{
		#region Injections

		[Inject]
		private IVehicleService _vehicleService;

		#endregion Injections

		#region Vahicle

		private IRipper _ripperController;
		private IEngine _engine;

		private float _lastVariationTime = 0F;

		#endregion Vahicle

		#region Lift

		private PlayingAudioId _currentLiftEvent;
		private bool _liftIsPlaying;

		#endregion Lift

		#region Tilt

		private PlayingAudioId _currentTiltEvent;
		private bool _tiltIsPlaying;

		#endregion Tilt

		private bool _earthShovelPlaying;

		private GameObject _model3D;

		#region Private Methods

		protected override void InitManager()
		{
			_vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		private void OnVehicleReady()
		{
			_ripperController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRipper>();
			_engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
			_model3D = _vehicleService.MainVehicle.Model3D;
		}

		protected override void UpdateManager()
		{
			if (!_engine.IsWorking())
			{
				if (_liftIsPlaying || _tiltIsPlaying)
				{
					StopEvent(ref _currentLiftEvent);
					StopEvent(ref _currentTiltEvent);
					PlayEvent(AudioConstants.Event.Stabilizer_Off, _model3D);
					_liftIsPlaying = false;
					_tiltIsPlaying = false;
				}
				return;
			}

			// Nonzero lift input in either direction keeps the sound going; the event is posted
			// only on the first such frame, after stopping any leftover handle.
			if (_ripperController.LiftInput != 0F)
			{
				if (!_liftIsPlaying)
				{
					if (ObjectUtil.IsNotNull(_currentLiftEvent))
					{
						StopEvent(_currentLiftEvent);
					}
					_currentLiftEvent = PlayEvent(AudioConstants.Event.Stabilizer_On, _model3D);
					_liftIsPlaying = true;
				}
			}
			else
			{
				StopEvent(ref _currentLiftEvent);
				_liftIsPlaying = false;
			}

			// Tilt works like lift; the early return only skips the rest of this method, and
			// nothing follows it.
			if (_ripperController.TiltInput != 0F)
			{
				if (_tiltIsPlaying)
				{
					return;
				}

				StopEvent(ref _currentTiltEvent);
				_currentTiltEvent = PlayEvent(AudioConstants.Event.Stabilizer_On, _model3D);
				_tiltIsPlaying = true;
			}
			else
			{
				StopEvent(ref _currentTiltEvent);
				_tiltIsPlaying = false;
			}
		}

		#endregion Private Methods
	}
}

/*
 * Posts Reverse_On once when reverse becomes engaged with the engine running, and Reverse_Off once
 * when it disengages or the engine stops, using _isReversing to find these edges each frame.
 * Gearbox and engine are fetched in the vehicle-ready callback, which UpdateManager needs to have
 * run.
 */
namespace TellaDor.Services.Audio.Managers
{
	using UnityEngine;

	using VehicleDynamics;

	using Zenject;
	public class ReverseGearAudioManager : BaseAudioManager
	{
		[Inject]
		private IVehicleService _vehicleService;

		private IGearbox _gearbox;
		private IEngine _engine;

		private bool _isReversing;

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

			if (IsReverseGearEngaged())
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
			_gearbox = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
			_engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
		}
		/// <summary>
		/// Manual gearboxes report reverse as a negative gear such as -1, automatic ones as the R
		/// mode.
		/// </summary>
		private bool IsReverseGearEngaged()
		{
			if (_gearbox.IsManual())
			{
				return _gearbox.Gear() < 0;
			}
			return _gearbox.GetAutomaticMode() == GearboxAutomaticGear.R;
		}
	}
}

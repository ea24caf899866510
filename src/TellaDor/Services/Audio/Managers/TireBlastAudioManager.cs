/*
 * Plays a blowout sound on the main vehicle's model when a BlowoutLeftTire breakdown fires and
 * Blowout_Off on any repair, and sends absolute speed in km/h as the velocity parameter each
 * frame. The breakdown handlers are attached in the vehicle-ready callback and detached in
 * FinalizeManager.
 */
namespace TellaDor.Services.Audio.Managers
{
	using UnityEngine;

	using VehicleDynamics;
	using VehicleDynamics.Breakdown;

	using Zenject;
	public class TireBlastAudioManager : BaseAudioManager
	{
		[Inject]
		private IVehicleService vehicleService;

		private IBreakdownController breakdownController; 
		protected override void InitManager()
		{
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		public void OnVehicleReady()
		{
			 breakdownController = vehicleService.MainVehicle.BreakdownController;
			breakdownController.OnBrokendown += FireAudio;
			breakdownController.OnRepaired += StopAudio;
		}

		protected override void UpdateManager()
		{
			SetValue(AudioConstants.Parameters.Velocity, Mathf.Abs(vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour()));
		}

		private void StopAudio(Breakdown breakdown)
		{
			PlayEvent(AudioConstants.Event.Blowout_Off,vehicleService.MainVehicle.Model3D);
		}

		private void FireAudio(Breakdown breakdown)
		{
			// Other breakdown kinds raise no sound here.
			if(breakdown.Id == Id.BlowoutLeftTire)
			{
				PlayEvent(AudioConstants.Event.Blowout,vehicleService.MainVehicle.Model3D);
			}
		}

		protected override void FinalizeManager()
		{
			breakdownController.OnBrokendown -= FireAudio;
			breakdownController.OnRepaired -= StopAudio;
		}
	}
}

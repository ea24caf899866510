/*
 * Plays the police siren on the main vehicle's model while the siren input is held: the press
 * handler starts the event and keeps its handle, and the release handler stops that handle.
 * InitManager subscribes both handlers and FinalizeManager removes them.
 */
namespace TellaDor.Services.Audio.Managers
{
	using VehicleDynamics;

	using Zenject;
	public class PoliceAudioManager : BaseAudioManager
	{
		[Inject]
		private IVehicleService vehicleService;

		[Inject]
		private IInputService inputService;

		private PlayingAudioId siren;
		protected override void InitManager()
		{
			// Without an input service no handlers are registered.
			if (ObjectUtil.IsNull(inputService))
			{
				return;
			}
			inputService.SubscribeButtonPressed(SirenActive, InputActionId.Siren_Police);
			inputService.SubscribeButtonReleased(SirenInactive, InputActionId.Siren_Police);
		}

		#region Private Methods

		private void SirenActive(InputEventData obj)
		{
			siren = PlayEvent(AudioConstants.Event.PoliceSiren, vehicleService.MainVehicle.Model3D);
		}
		private void SirenInactive(InputEventData obj)
		{
			StopEvent(siren);
		}

		#endregion



		protected override void FinalizeManager()
		{
			inputService.UnsubscribeButtonPressed(SirenActive, InputActionId.Siren_Police);
			inputService.UnsubscribeButtonReleased(SirenInactive, InputActionId.Siren_Police);
		}
	}
}

/*
 * Sends engine RPM each frame as a 0–1 parameter, rescaled from the engine's MinRpm–MaxRpm range.
 * The engine is fetched in the vehicle-ready callback, which UpdateManager needs to have run.
 */
namespace TellaDor.Services.Audio.Managers
{
	using VehicleDynamics;

	using Zenject;

	public class ThrottleMotorbikeAudioManager : BaseAudioManager
	{
		[Inject]
		private IVehicleService vehicleService;

		public float minPercent = 0.5f;
		public float maxPercent = 0.8f;

		IVehicleInput input;
		IEngine engine;
		IGearbox gearBox;

		protected override void InitManager()
		{
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		private void OnVehicleReady()
		{
			input = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
			engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
			gearBox = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();

		}
		protected override void UpdateManager()
		{
			// While the engine is off the parameter keeps its last value.
			if (!engine.IsWorking())
			{
				return;
			}

			SetValue(AudioConstants.Parameters.Rpm, MathUtils.Scale(engine.Rpm(), engine.MinRpm, engine.MaxRpm, 0, 1));
		}
	}
}

/*
 * Posts the speed-limit warning on this manager's own object each time the data bus reports a try
 * to exceed the speed limit; false values only update the flag.
 */
namespace TellaDor.Services.Audio.Managers
{
	using VehicleDynamics;

	using Zenject;
	public class SpeedLimitAudioManager : BaseAudioManager
	{
		[Inject]
		private IDataBusService databus;

		private PlayingAudioId speedLimitAudio;

		private bool _isExceedSpeedLimit;

		protected override void InitManager()
		{
			// Without a data bus nothing is subscribed and the manager stays silent.
			if (ObjectUtil.IsNotNull(databus))
			{
				databus.SubscribeOnChangeValue(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, ExceedSpeeedLimit);
			}
		}

		private void ExceedSpeeedLimit(DataBusObject dataBusObject)
		{
			_isExceedSpeedLimit = (bool) dataBusObject.Value;
			if (_isExceedSpeedLimit)
			{
				PlayEvent(AudioConstants.Event.Speedlimitwarning, gameObject);
			}
		}

		protected override void FinalizeManager()
		{
			if (ObjectUtil.IsNotNull(speedLimitAudio))
			{
				StopEvent(speedLimitAudio);
				speedLimitAudio = null;
			}
			base.FinalizeManager();
		}
	}

}

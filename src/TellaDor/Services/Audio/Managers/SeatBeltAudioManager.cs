/*
 * Sounds a seat-belt alarm through a plain AudioSource when the infraction service reports a
 * SecurityBelt infraction, and silences it when the belt is fastened or the ignition key value
 * turns negative. Each subscription is made at once if its service is ready, otherwise deferred to
 * that service's OnServiceReady, whose handler unsubscribes itself so it runs only once.
 */
namespace TellaDor.Services.Audio.Managers
{
	using TellaDor.Services.Infraction;
	using UnityEngine;

	using Zenject;
	public class SeatBeltAudioManager : BaseAudioManager
	{
		[Inject]
		private IDataBusService _databus;
		[Inject]
		private IInfractionService infractionService;
		/// <summary>
		/// Starts at -1, inside the negative range that stops the alarm.
		/// </summary>
		private int _keyState = -1;

		public AudioSource seatBeltAudio;

		public float DelayStartSound = 3f;

		private bool _beltState;

		#region Unity Methods

		protected override void InitManager()
		{
			base.InitManager();
			if (infractionService.IsServiceReady)
			{
				infractionService.SubscribeAnyInfraction(OnInfraction);
			}
			else
			{
				infractionService.OnServiceReady += OnInfractionServiceReady;
			}
			if (_databus.IsServiceReady)
			{
				_databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, KeyStatus);
				_databus.SubscribeOnChangeValue(DataBusKey.Belt, BeltStatus);
			}
			else
			{
				_databus.OnServiceReady += OnDatabusServiceReady;
			}
		}

		private void OnDatabusServiceReady(IService service)
		{
			_databus.OnServiceReady -= OnDatabusServiceReady;
			_databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, KeyStatus);
			_databus.SubscribeOnChangeValue(DataBusKey.Belt, BeltStatus);
		}

		private void OnInfraction(InfractionEventData obj)
		{
			if(obj.Id == InfractionId.SecurityBelt)
			{
				PlayBeltAlarmSound();
			}
		}

		private void OnInfractionServiceReady(IService service)
		{
			infractionService.OnServiceReady -= OnInfractionServiceReady;
			infractionService.SubscribeAnyInfraction(OnInfraction);
		}

		#endregion

		#region Observers

		private void KeyStatus(DataBusObject obj)
		{
			// Value is unboxed, so the bus must carry an int for this key, and a bool for the belt
			// key below.
			_keyState = (int)obj.Value;
			if (_keyState < 0)
			{
				StopBeltAlarmSound();
			}
		}

		private void BeltStatus(DataBusObject obj)
		{
			_beltState = (bool)obj.Value;
			if (_beltState)
			{
				StopBeltAlarmSound();
			}
		}

		#endregion

		

		private void StopBeltAlarmSound()
		{
			seatBeltAudio.Stop();
		}
		private void PlayBeltAlarmSound()
		{
			seatBeltAudio.Play();
		}
	}

}

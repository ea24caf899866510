/*
 * Plays traffic-light or level-crossing sounds from this object; each public play call first stops
 * the current sound, then posts a new one whose handle is kept for the next stop.
 */
namespace TellaDor.Services.Audio.Managers
{
	using UnityEngine;
	public class TrafficLightAudioManager : BaseAudioManager
	{
		public bool isCrossingLevel = false;
		private PlayingAudioId lightSound;
		protected override void InitManager()
		{
			base.InitManager();
		}

		public void PlayGreenLightSound()
		{
			StoptSound();
			// Level crossings have no green sound, so for them the call only silences the light.
			if (!isCrossingLevel)
			{
				SetSwitch(AudioConstants.Switch.Traffic_Lights_Green, gameObject);
				lightSound = PlayEvent(AudioConstants.Event.T_Lights_On, gameObject);
			}
		}

		public void PlayRedLightSound()
		{
			StoptSound();
			if (isCrossingLevel)
			{
				lightSound = PlayEvent(AudioConstants.Event.Crossing_Train, gameObject);
			}
			else
			{
				SetSwitch(AudioConstants.Switch.Traffic_Lights_Red, gameObject);
				lightSound = PlayEvent(AudioConstants.Event.T_Lights_On, gameObject);
			}
		}

		public void StoptSound()
		{
			if (ObjectUtil.IsNotNull(lightSound))
			{
				StopEvent(lightSound);
			}
		}

		protected override void FinalizeManager()
		{
			StoptSound();
			base.FinalizeManager();
		}
	}
}

/*
 * Sets a parameter value through AkSoundEngine, either on one game object or globally, only when
 * IsValid passes, and passes the returned AKRESULT to Verify.
 */
using System;
using UnityEngine;

namespace AK.Wwise
{
	[Serializable]
	public class RTPC : AK.Wwise.BaseType
	{
		public void SetValue(GameObject gameObject, float value)
		{
			if (this.IsValid())
			{
				AKRESULT result = AkSoundEngine.SetRTPCValue(this.GetID(), value, gameObject);
				this.Verify(result);
			}
		}

		public void SetGlobalValue(float value)
		{
			if (this.IsValid())
			{
				AKRESULT result = AkSoundEngine.SetRTPCValue(this.GetID(), value);
				this.Verify(result);
			}
		}
	}
}

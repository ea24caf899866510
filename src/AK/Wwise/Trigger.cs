/*
 * Posts this trigger ID to AkSoundEngine on the given game object, doing nothing when IsValid
 * fails.
 */
using System;
using UnityEngine;

namespace AK.Wwise
{
	[Serializable]
	public class Trigger : AK.Wwise.BaseType
	{
		public void Post(GameObject gameObject)
		{
			if (this.IsValid())
			{
				AKRESULT result = AkSoundEngine.PostTrigger(this.GetID(), gameObject);
				this.Verify(result);
			}
		}
	}
}

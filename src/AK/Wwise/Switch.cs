/*
 * Sets a switch on one game object from the group ID and this ID, skipping the call when IsValid
 * fails.
 */
using System;
using UnityEngine;

namespace AK.Wwise
{
	[Serializable]
	public class Switch : AK.Wwise.BaseGroupType
	{
		public void SetValue(GameObject gameObject)
		{
			if (this.IsValid())
			{
				AKRESULT result = AkSoundEngine.SetSwitch(this.GetGroupID(), this.GetID(), gameObject);
				this.Verify(result);
			}
		}
	}
}

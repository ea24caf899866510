/*
 * Sets a state in AkSoundEngine from the group ID and this ID, skipping the call when IsValid
 * fails.
 */
using System;

namespace AK.Wwise
{
	[Serializable]
	public class State : AK.Wwise.BaseGroupType
	{
		public void SetValue()
		{
			if (this.IsValid())
			{
				AKRESULT result = AkSoundEngine.SetState(this.GetGroupID(), this.GetID());
				this.Verify(result);
			}
		}
	}
}

/*
 * Holds the Inspector-assigned Text used for the session time.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_PI_Time : AbstractHComponentDescriptor
	{
		public Text TimeSessionText;
	}
}

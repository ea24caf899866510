/*
 * Stores an action id picked from RewiredActions in the Inspector, plus a float time.
 */
using Rewired;

namespace TellaDor.HUD
{
	public class HDES_PI_Value : AbstractHComponentDescriptor
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int actionId;

		public float pressedTime;
	}
}

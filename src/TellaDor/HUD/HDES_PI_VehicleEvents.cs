/*
 * Holds two Selectable buttons named for far and close fork separation.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_PI_VehicleEvents : AbstractHComponentDescriptor
	{
		public Selectable ForkSeparationFarButton;
		public Selectable ForkSeparationCloseButton;
	}
}

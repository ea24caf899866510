using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	/// Description: Script in charge of telling the hardware keypad of the RG-31 which elements of the dashboards should be shown
	/// </summary>
	public class HDES_PI_RG31KeypadHw : AbstractHComponentDescriptor
	{
		public Toggle DashboardEnabledToggle;
		public Toggle IgnitionToggle;
		public Toggle LightsToggle;
		public Toggle FogLightsToggle;
		public Image  HandBrakeImage;
	}
}

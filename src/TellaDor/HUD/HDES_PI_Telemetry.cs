/*
 * Holds a canvas group and a dashboard reposition flag that starts true.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public class HDES_PI_Telemetry : AbstractHComponentDescriptor
	{
		public CanvasGroup CanvasGroup;

		public bool RepositionDashboard = true;
	}
}

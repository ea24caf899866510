/*
 * Holds two Image arrays, Weather and DayTime, whose sizes come from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LSP_Weather : AbstractHComponentDescriptor {
		public Image[] Weather;

		public Image[] DayTime;
	}
}

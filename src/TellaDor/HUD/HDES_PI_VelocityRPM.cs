/*
 * Holds four Text readouts: current, average and maximum speed, and RPM.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TellaDor.HUD {
		public class HDES_PI_VelocityRPM : AbstractHComponentDescriptor {

		public Text CurrentSpeedText;

		public Text AVGSpeedText;

		public Text MaxSpeedText;

		public Text RPMValueText;

	}
}

/*
 * Holds six Image references for beams, front and rear lights, both blinkers and the warning lamp.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TellaDor.HUD {
		public class HDES_LP_Lights : AbstractHComponentDescriptor {

		public Image BeamLights;

		public Image FrontLights;

		public Image RearLights;

		public Image LeftBlinker;

		public Image RightBlinker;

		public Image Warning;
	}
}

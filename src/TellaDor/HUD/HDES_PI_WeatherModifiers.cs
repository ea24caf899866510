/*
 * Holds controls for weather and terrain modifiers. Most are Toggles, but DustCloud, Chains and
 * TrafficTwister are Selectable, the common base of Button and Toggle. Two GameObjects hold the
 * terrain title and body.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.HUD {
		public class HDES_PI_WeatherModifiers : AbstractHComponentDescriptor {

		public Toggle FogButton;

		public Toggle OilButton;

		public Toggle AquaplaningButton;

		public Toggle DegradedAsphaltButton;

		public Selectable DustCloudButton;

		public Selectable ChainsSelectable;

		public Toggle LatAdherenceSelectable;

		public Selectable TrafficTwisterSelectable;

		public GameObject TerrainModifiersTitleCategory;

		public GameObject TerrainModifiersBodyCategory;
	}
}

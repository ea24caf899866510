using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.HUD {
		/// <summary>
		/// Buttons for each road condition modifier; the two GameObjects are the category title and
		/// body for the terrain modifiers group.
		/// </summary>
		public class HDES_PI_WeatherModifiers : AbstractHComponentDescriptor {

		public Selectable FogButton;

		public Selectable OilButton;

		public Selectable AquaplaningButton;

		public Selectable DegradedAsphaltButton;

		public Selectable DustCloudButton;

		public Selectable ChainsSelectable;

		public Selectable LatAdherenceSelectable;

		public Selectable TrafficTwisterSelectable;

		public GameObject TerrainModifiersTitleCategory;

		public GameObject TerrainModifiersBodyCategory;
	}
}

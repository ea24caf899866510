/*
 * Holds four Bar widgets, for fuel and three temperature readings, assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LP_Indicators : AbstractHComponentDescriptor {
		public Bar FuelBar;

		public Bar WaterTemperatureBar;

		public Bar ConverterOilTemperatureBar;

		public Bar HydraulicOilTemperatureBar;
	}
}

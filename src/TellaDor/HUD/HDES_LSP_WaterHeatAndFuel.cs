/*
 * Holds bar and icon Images for water temperature and fuel, label icons, and three threshold
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LSP_WaterHeatAndFuel : AbstractHComponentDescriptor {

		public Image WaterTemperatureBar;
		public Image WaterIcon;
		public Image FuelBar;

		public Image FuelIcon;

		[Header("Label Icons")]
		public Image[] LabelImages;

		[Header("Water Temperature")]
		public float MaxWaterTemperature = 125;
		public float WaterWarningTemperature = 100;

		[Header("Fuel Temperature")]
		public float FuelWarningLevel = 0.05F;
	}
}

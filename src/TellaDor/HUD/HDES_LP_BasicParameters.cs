/*
 * Bundles display widgets of custom types: a timer, two kilometer LED readouts and three bars.
 * They are set in the Inspector, and the class has no logic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LP_BasicParameters : AbstractHComponentDescriptor {

		public ArrayLedTimer TimeTravel;

		public LedKilometer Speed;

		public LedKilometer Height;

		public Bar Fuel;

		public Bar WaterTemperature;

		public Bar BatteryStatus;
	}
}

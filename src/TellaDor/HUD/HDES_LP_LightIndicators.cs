/*
 * Holds eight lamp Image references set in the Inspector. It shares most field names with
 * HDES_LSP_LightIndicators but has FootSwitchRequired where that one has Battery.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TellaDor.HUD {
		public class HDES_LP_LightIndicators : AbstractHComponentDescriptor {

		public Image Warning;

		public Image MotorFailure;

		public Image HighTemperature;

		public Image OilPressure;

		public Image SlowSpeedMode;

		public Image FootSwitchRequired;

		public Image ParkingBreak;

		public Image SeatBelt;

	}
}

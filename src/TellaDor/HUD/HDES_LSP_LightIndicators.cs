/*
 * Holds eight lamp Image references set in the Inspector. It has Battery where
 * HDES_LP_LightIndicators has FootSwitchRequired.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TellaDor.HUD {
		public class HDES_LSP_LightIndicators : AbstractHComponentDescriptor {

		public Image Warning;

		public Image MotorFailure;

		public Image HighTemperature;

		public Image OilPressure;

		public Image SlowSpeedMode;

		public Image Battery;

		public Image ParkingBreak;

		public Image SeatBelt;

	}
}

/*
 * Holds Text slots for a minutes-and-seconds readout and for a speed readout. The Header
 * attributes split them into two Inspector groups.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LSP_DrivingTimeAndKmh : AbstractHComponentDescriptor {

		[Header("Driving Time")]
		public Text[] MinutesSlot;

		public Text MinuteSeparator;

		public Text[] SecondsSlot;

		public Text MinLabel;

		[Header("Speed")]
		public Text[] SpeedSlot;

		public Text SpeedLabel;

	}
}

/*
 * Holds ten Image references, one per failure or warning lamp, all set in the Inspector. Any field
 * left unassigned stays null for code that reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
namespace TellaDor.HUD {
		public class HDES_LP_Failures : AbstractHComponentDescriptor {

		public Image EngineOverheatingFailure;
		public Image EngineFailure;
		public Image EngineOilLevelWarning;
		public Image EngineOilPressureWarning;
		public Image BrakeOilPressureWarning;
		public Image Battery;
		public Image AirScrubberObstruction;
		public Image TransmissionInterruption;
		public Image Caution;
		public Image WaterOverheating;
	}
}

/*
 * Groups eight Image references for an indicator panel. They are assigned in the Unity Inspector,
 * and the class runs no logic of its own.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_FennorioLSP_Indicators : AbstractHComponentDescriptor {

		public Image Warning;
		public Image DeadMan;
		public Image HighTemperature;
		public Image Collision;
		public Image TurtleMode;
		public Image ParkingBreak;
		public Image BatteryLevel;
		public Image EmptyBattery;
	}
}

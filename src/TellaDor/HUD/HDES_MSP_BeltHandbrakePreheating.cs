/*
 * Holds three Image references: Belt, Handbrake and Preheating.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_MSP_BeltHandbrakePreheating : AbstractHComponentDescriptor {

		public Image Belt;
		public Image Handbrake;
		public Image Preheating;
	}
}

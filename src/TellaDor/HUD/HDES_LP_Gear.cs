/*
 * Holds gear-display Image references. Gears is an array, so how many gear images exist is decided
 * by its Inspector size.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LP_Gear : AbstractHComponentDescriptor {

		public Image[] Gears;

		public Image Forward;

		public Image Neutral;

		public Image Reverse;

		public Image Automatic;

		public Image Manual;

	}
}

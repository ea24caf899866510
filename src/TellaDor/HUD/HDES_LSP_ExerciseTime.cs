/*
 * Holds minute and second Text slots, a bar Image and two float positions. Both positions default
 * to 0 until set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TellaDor.HUD {
		public class HDES_LSP_ExerciseTime : AbstractHComponentDescriptor {

		public Text[] MinutesSlot;

		public Text[] SecondsSlot;

		/// <summary>
		/// Lets values saved under the name Bar still load into TimeBar.
		/// </summary>
		[FormerlySerializedAs("Bar")]
		public Image TimeBar;

		public float EmptyPosition;

		public float FullPosition;
	}
}

/*
 * Holds two Text arrays, InfractionsSlot and PraxisSlot, filled in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.HUD {
		public class HDES_LSP_Infractions : AbstractHComponentDescriptor {
		public Text[] InfractionsSlot;

		public Text[] PraxisSlot;
	}
}

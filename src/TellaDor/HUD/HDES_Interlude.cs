/*
 * Exposes one Text reference, messageLabel, for this panel's message.
 */
using UnityEngine;
using System.Windows.Forms;
using UnityEngine.UI;
namespace TellaDor.HUD {
		public class HDES_Interlude : AbstractHComponentDescriptor {

		public Text messageLabel;

	}
}

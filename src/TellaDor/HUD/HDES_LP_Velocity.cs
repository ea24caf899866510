/*
 * Wraps a single LedLoaderVelocimeter reference assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LP_Velocity : AbstractHComponentDescriptor {
		public LedLoaderVelocimeter Velocimeter;
	}
}

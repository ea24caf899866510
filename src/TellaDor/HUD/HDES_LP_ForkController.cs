/*
 * Holds six Image references set in the Inspector: two vehicle images and four images for fork
 * controls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TellaDor.HUD {
		public class HDES_LP_ForkController : AbstractHComponentDescriptor {

		public Image Selrozo8FGVehicle;

		public Image StillFMX20Vehicle;

		public Image LiftInput;

		public Image TiltInput;

		public Image SideShifter;

		public Image ForwardShifter;

	}

}

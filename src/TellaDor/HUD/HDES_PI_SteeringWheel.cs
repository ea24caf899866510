/*
 * References a wheel image, target transform, degrees text and panel, plus one float limit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_PI_SteeringWheel : AbstractHComponentDescriptor
	{
		public Image      WheelImage;
		public Transform  Target;
		public Text       DegreesText;
		public GameObject Panel;
		public float      MaxValue;
	}
}

/*
 * Turns a steering position into a rotation of the target wheel graphic and a signed degrees
 * label, and returns early when the checked UI element is absent.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
	public class SteeringWheelHandler
    {
		protected HDES_PI_SteeringWheel _descriptor;

		public SteeringWheelHandler(HDES_PI_SteeringWheel descriptor)
		{
			_descriptor = descriptor;
		}

		public void SetWheelPosition(float data)
        {
			if (ObjectUtil.IsNull(_descriptor.WheelImage))
			{
				return;
			}

			// The position is scaled by MaxValue and negated; for example, 0.5 with a MaxValue of
			// 450 gives -225 degrees about Z.
			float angle = -1f * data * _descriptor.MaxValue;
			_descriptor.Target.transform.rotation = Quaternion.Euler(0, 0, angle);
		}

		public void SetDegreesText(float data)
		{
			if (ObjectUtil.IsNull(_descriptor.DegreesText))
			{
				return;
			}

			string stringValue = (Mathf.Abs(-1f * data)).ToString("F2");

			// Shows the magnitude with two decimals plus an arrow: 12.5 gives "12.50  >", while
			// -12.5 gives "<  12.50" and 0 gives "<  0.00".
			_descriptor.DegreesText.text = data > 0f ? $"{stringValue}  >" : $"<  {stringValue}";
		}
	}
}

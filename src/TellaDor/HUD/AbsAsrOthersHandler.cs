using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	/// Shared by the bus and telemetry versions of the ABS/ASR panel: shows the wiper lamp.
	/// </summary>
	public class AbsAsrOthersHandler
	{
		private HDES_TP_AbsAsrOthers _descriptor;

		public AbsAsrOthersHandler(HDES_TP_AbsAsrOthers descriptor)
		{
			_descriptor = descriptor;
		}

		/// <summary>
		/// Lights the wiper lamp while the wipers run; a panel without one is left alone.
		/// </summary>
		public void SetWipers(bool running)
		{
			if (ObjectUtil.IsNotNull(_descriptor.Wiper))
			{
				SetActive(_descriptor.Wiper, running);
			}
		}

		/// <summary>
		/// Only the alpha changes, to 1 or 0, and the RGB tint is kept.
		/// </summary>
		public void SetActive(Image sprite, bool set)
		{
			Color colorNew = sprite.color;
			colorNew.a = set ? 1 : 0;
			sprite.color = colorNew;
		}
	}
}

using System;
using UnityEngine;

namespace TellaDor.HUD
{
	/// <summary>
	/// Loading popup that bypasses SimplePopup's button, timer and VR setup. It only fills the
	/// labels, calls any callback at once with an empty string and applies the resolution font
	/// check.
	/// </summary>
	public class LoadingPopup : SimplePopup
	{
		public override void Show(IPopupData data)
		{
			Show(data, null);
		}

		public override void Show(IPopupData data, Func<string, bool> callback)
		{
			if (ObjectUtil.IsNotNull(titleLabel))
			{
				// The title is shown as given, without localization, and its label is hidden when
				// the title is null or empty. Only the message goes through the localization
				// service.
				titleLabel.text = data.title;
				HUDTools.SetActive(titleLabel.gameObject, !string.IsNullOrEmpty(data.title));
			}
			messageLabel.text = _localization.Get(data.message);
			if (callback != null)
			{
				callback(string.Empty);
			}
			CheckFontsAccordingResolution();
		}
	}
}

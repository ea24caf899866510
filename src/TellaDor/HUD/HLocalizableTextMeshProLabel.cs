/*
 * Replaces a TextMeshPro label's text with its localized form once the injected localization
 * service is ready, and can change the case. The label's text at that moment is used as the lookup
 * key, and the result is written back over it.
 */
using TellaDor.Services;
using TMPro;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HLocalizableTextMeshProLabel : MonoBehaviour
	{
		public bool inAllCaps;

		public bool OnlyFirstInCap;

		private ILocalizationService _localizationService;

		private bool _subscribed;

		[Inject]
		private void Localize(ILocalizationService localizationService)
		{
			_localizationService = localizationService;
			// When the service is already ready the label is localized right away. Otherwise the
			// handler waits for OnServiceReady, and _subscribed records that OnDestroy must detach
			// it.
			if (_localizationService.IsServiceReady)
			{
				LocalizeLabel();
				return;
			}
			_localizationService.OnServiceReady += HandleLocalizationServiceReady;
			_subscribed = true;
		}

		private void HandleLocalizationServiceReady(IService service)
		{
			LocalizeLabel();
		}

		private void LocalizeLabel()
		{
			TextMeshProUGUI component = GetComponent<TextMeshProUGUI>();
			component.text = GetFormattedString(_localizationService.Get(component.text));
		}

		private string GetFormattedString(string localizedString)
		{
			// All caps wins over OnlyFirstInCap when both are set.
			if (inAllCaps)
			{
				return localizedString.ToUpper();
			}
			// Example: "hELLO World" becomes "Hello world". An empty string skips this branch and
			// is returned unchanged.
			if (OnlyFirstInCap && localizedString.Length > 0)
			{
				string text = localizedString[0].ToString().ToUpper();
				if (localizedString.Length > 1)
				{
					return text + localizedString.Substring(1).ToLower();
				}
				return text;
			}
			return localizedString;
		}

		private void OnDestroy()
		{
			if (_subscribed)
			{
				_localizationService.OnServiceReady -= HandleLocalizationServiceReady;
			}
		}
	}
}

/*
 * Follows the same flow as the uGUI dropdown localizer, but for a TextMeshPro TMP_Dropdown: each
 * option's text is used as a key and replaced by its translation, upper-cased when inAllCaps is
 * set. This happens at injection or once the localization service reports it is ready.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class HLocalizableTMPDropdown : MonoBehaviour
{

    public bool inAllCaps;

    private ILocalizationService _localizationService;

    private bool _subscribed;

    [Inject]
    void Localize(ILocalizationService localizationService)
    {
        _localizationService = localizationService;

        if (_localizationService.IsServiceReady)
        {
            LocalizeDropdown();
        }
        else
        {
            _localizationService.OnServiceReady += HandleLocalizationServiceReady;
            _subscribed = true;
        }
    }

    void HandleLocalizationServiceReady(IService service)
    {
        LocalizeDropdown();
    }

    void LocalizeDropdown()
    {
        TMP_Dropdown dropdown = GetComponent<TMP_Dropdown>();
        foreach (TMP_Dropdown.OptionData option in dropdown.options)
        {
            // ToUpper applies the casing rules of the current culture.
            option.text = inAllCaps ? _localizationService.Get(option.text).ToUpper() : _localizationService.Get(option.text);
        }
    }

    void OnDestroy()
    {
        if (_subscribed)
        {
            _localizationService.OnServiceReady -= HandleLocalizationServiceReady;
        }
    }
}

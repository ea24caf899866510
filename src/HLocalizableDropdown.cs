/*
 * Translates every option of the Dropdown on the same GameObject, using each option's current text
 * as the localization key and upper-casing the result when inAllCaps is set. Translation runs at
 * injection if the service is ready, and otherwise when it raises its ready event.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HLocalizableDropdown : MonoBehaviour {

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
        Dropdown dropdown = GetComponent<Dropdown>();
        foreach(Dropdown.OptionData option in dropdown.options)
        {
            option.text = inAllCaps ? _localizationService.Get(option.text).ToUpper() : _localizationService.Get(option.text) ;
        }
    }

    void OnDestroy()
    {
        // Only an instance that subscribed unhooks its handler, so the service keeps no reference
        // to a destroyed object.
        if (_subscribed)
        {
            _localizationService.OnServiceReady -= HandleLocalizationServiceReady;
        }
    }
}

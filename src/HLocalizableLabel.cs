/*
 * Replaces the text of the Text component on the same GameObject with its translation, treating
 * the current text as the key and upper-casing it when inAllCaps is set. If the service is not
 * ready at injection, the work waits for its ready event.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HLocalizableLabel : MonoBehaviour {

    public bool inAllCaps;

    private ILocalizationService _localizationService;

    private bool _subscribed;

    [Inject]
    void Localize(ILocalizationService localizationService)
    {
        _localizationService = localizationService;

        if (_localizationService.IsServiceReady)
        {
            LocalizeLabel();
        }
        else
        {
            _localizationService.OnServiceReady += HandleLocalizationServiceReady;
            // Recorded so OnDestroy unsubscribes only when a subscription was made.
            _subscribed = true;
        }
    }

    void HandleLocalizationServiceReady(IService service)
    {
        LocalizeLabel();
    }

    void LocalizeLabel()
    {
        Text label = GetComponent<Text>();
        label.text = inAllCaps ? _localizationService.Get(label.text).ToUpper() : _localizationService.Get(label.text);
    }

    void OnDestroy()
    {
        if (_subscribed)
        {
            _localizationService.OnServiceReady -= HandleLocalizationServiceReady;
        }
    }
}

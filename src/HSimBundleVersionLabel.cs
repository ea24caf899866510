/*
 * Shows the latest bundle version in a UI Text, either at once or when the bundle service reports
 * it.
 */
using System;
using TellaDor.Services;
using Zenject;
using UnityEngine.UI;
using UnityEngine;

[Obsolete("Version label included in monitor prefab")]
public class HSimBundleVersionLabel : MonoBehaviour
{
    [Inject]
    IBundleService bundleservice;

    public Text Label;
    
    

    /// <summary>
    /// Runs once injection has filled bundleservice; if the service is not ready, the label stays
    /// unchanged until the event fires.
    /// </summary>
    [Inject]
    protected void Initialize()
    {
        if (bundleservice.IsServiceReady)
            Label.text = bundleservice.ReadLatestVersion();
        else
            bundleservice.OnBundleVersionResult += HandleLabelversion;
    }

    private void HandleLabelversion(string result)
    {
        Label.text = result;
        // Unsubscribes after the first result, so later version events do not rewrite the label.
        bundleservice.OnBundleVersionResult -= HandleLabelversion;
    }
}

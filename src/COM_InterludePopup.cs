/*
 * Shows a localized message in a popup and, once per second while the popup is open, appends the
 * number of seconds elapsed. Show starts a coroutine that loops while the shared isRunning flag is
 * set. Close clears the flag and stops that same coroutine, so Close relies on an earlier Show
 * having set updateTimerProc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TellaDor.HUD;
using TellaDor.Services;

/// <summary>
/// Carga de exercicio
/// </summary>
public class COM_InterludePopup : SimplePopup
{
    private Boolean isRunning;
    private IEnumerator updateTimerProc;
    
    public override void Show(IPopupData data)
    {
        Show(data, null);
    }

    public override void Show(IPopupData data, Func<string, bool> callback)
    {
        messageLabel.text = _localization.Get(data.title);

        updateTimerProc = UpdateTimer(messageLabel.text);
        isRunning = true;

        StartCoroutine(updateTimerProc);

        if(callback!= null)
        {
            callback(string.Empty);
        }
        CheckFontsAccordingResolution();
    }

   
    private IEnumerator UpdateTimer(string message)
    {
        int counter = 0;
        while (isRunning)
        {
            yield return new WaitForSeconds(1);
            counter++;
            // The base text is captured once, when the coroutine is created, so after 3 seconds
            // the label reads "message [3]" and counters do not pile up.
            messageLabel.text = string.Format("{0} [{1}]", message, counter);
        }
    }

    public override void Close()
    {
        isRunning = false;
        StopCoroutine(updateTimerProc);
    }
}

/*
 * Closes a dialog popup with a signal: the serialized DIALOG_SIGNAL is turned into its name,
 * optionally checked by signalCallback, and passed to the GUI service before the last popup is
 * closed. At injection the title text is used as a localization key and replaced by its
 * translation.
 */
using TellaDor.HUD;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HDialogButton : HButton {

    [SerializeField]
    private DIALOG_SIGNAL dialogSignal;

    public DIALOG_SIGNAL DialogSignal
    {
        get
        {
            return dialogSignal;
        }
        set
        {
            dialogSignal = value;
        }
    }

    public Func<string, bool> signalCallback;

    [Inject]
    protected void Initialize()
    {
        //Probablemente de problemas el texto que esta directamente en PREFAB
        ButtonTitle.text = _localization.Get(ButtonTitle.text);
    }

    public override void ProcessOnClick()
    {
        bool processDialogSignal = true;
        // The callback only decides whether the signal is evaluated; for example, a callback
        // returning false skips EvaluatePopupSignal, but the popup is still closed below.
        if (signalCallback != null)
        {
            processDialogSignal = signalCallback(dialogSignal.ToString());
        }

        if (_guiService != null && processDialogSignal)
        {
            _guiService.EvaluatePopupSignal(dialogSignal.ToString());
        }
        if (_guiService != null)
        {
            _guiService.CloseLastPopup();
        }
    }
    public override void ProcessOnSelect()
    {
        base.ProcessOnSelect();
        GetComponent<Button>().Select();
    }
    public override void ApplyData(object data) { }

    public override void RefreshData(object data) { }
}

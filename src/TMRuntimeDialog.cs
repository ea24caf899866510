/*
 * Shows the runtime popup in two forms through InfoPopupController: a plain message with a close
 * button, or a confirm/cancel dialog. The plain form covers validation results, save results and
 * free text. The localization and global services arrive through Zenject's Construct, and the
 * close button is wired there. Initialize closes the dialog so it starts hidden. Close returns the
 * buttons to the plain-message layout, so every show method starts from a hidden, reset state.
 */
using UnityEngine;
using TrainingManager.UI;
using TellaDor.Services;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using Zenject;

public class TMRuntimeDialog : MonoBehaviour, IInitializable
{
    #region Public fields       
    public string OkTitleText
    {
        get { return okTitleText; }
    }
    public string ErrorTitleText
    {
        get { return errorTitleText; }
    }
    public Color OkColor
    {
        get { return okColor; }
    }
    public Color ErrorColor
    {
        get { return errorColor; }
    }
    public Sprite OkSprite
    {
        get { return okSprite; }
    }
    public Sprite ErrorSprite
    {
        get { return errorSprite; }
    }
    /// <summary>
    /// Both event properties reuse the buttons' own onClick events, so adding listeners here adds
    /// them to the buttons.
    /// </summary>
    private UnityEvent ConfirmEvent
    {
        get { return confirmButton.onClick; }
    }
    private UnityEvent CancelEvent
    {
        get { return cancelButton.onClick; }
    }
    #endregion

    #region Private fields
    [SerializeField]
    private InfoPopupController infoPopupController;
    [SerializeField]
    private string okTitleText;
    [SerializeField]
    private string errorTitleText;
    [SerializeField]
    private string savedTitleText;
    [SerializeField]
    private Sprite okSprite;
    [SerializeField]
    private Sprite errorSprite;
    [SerializeField]
    private Sprite savedOkSprite;
    [SerializeField]
    private Sprite savedErrorSprite;
    [SerializeField]
    private Color okColor;
    [SerializeField]
    private Color errorColor;

    private ITrainingManagerEditorGlobalService _tmGlobalService;
    private ILocalizationService _localization;

    [SerializeField]
    private GameObject options;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button closeButton;
    #endregion


    #region Injections 

    [Inject]
    public void Construct(ITrainingManagerEditorGlobalService globalService, ILocalizationService localizationService)
    {
        _tmGlobalService = globalService;
        _localization = localizationService;
        
        // This listener is added once per Construct call; the close button keeps it because only
        // the confirm and cancel events are cleared later.
        closeButton.onClick.AddListener(Close);
    }
    #endregion

    #region IInitializable 
    public void Initialize()
    {
        Close();
    }
    #endregion

    #region Public methoods

    public void ShowValidationOkMessage()
    {
        gameObject.SetActive(true);

        // The serialized title fields hold localization keys, and these are turned into display
        // text when the popup is shown.
        string titleText = _localization.Get(okTitleText);
        infoPopupController.ShowPopup(titleText, "", "", okColor, okSprite);
    }
    public void ShowValidationErrorMessage(string errorText)
    {
        gameObject.SetActive(true);

        string titleText = _localization.Get(errorTitleText);
        // The caller's error text goes into the subtitle slot without translation, and the content
        // slot is left empty.
        infoPopupController.ShowPopup(titleText, errorText, "", errorColor, errorSprite);
    }
    public void ShowExerciseSavedOk()
    {
        gameObject.SetActive(true);

        string titleText = _localization.Get(savedTitleText);
        // The quoted exercise title becomes the subtitle, so a global service with a loaded
        // exercise is needed here.
        string subtitleText = GetExerciseName();
        string content = "";

        infoPopupController.ShowPopup(titleText, subtitleText, content, okColor, savedOkSprite);
    }
    public void ShowExerciseSavedError(string errorText)
    {
        gameObject.SetActive(true);

        string titleText = _localization.Get(savedTitleText);
        string subtitleText = GetExerciseName();        

        infoPopupController.ShowPopup(titleText, subtitleText, errorText, errorColor, savedErrorSprite);
    }

    private string GetExerciseName()
    {
        // Looks up the current exercise's title locution and wraps its text in double quotes, so a
        // title Intro becomes "Intro".
        return "\"" + _tmGlobalService.GetLocution(_tmGlobalService.Exercise.Title).Text + "\"";
    }

    public void ShowPopup(string title, string subtitle, string content, Color? titleColor = null, Sprite iconSprite = null)
    {
        gameObject.SetActive(true);
        // A missing title colour falls back to the OK colour, while a null icon is passed through
        // as null.
        infoPopupController.ShowPopup(title, subtitle, content, titleColor ?? okColor, iconSprite);
    }

    public void ShowDialog(string title, string subtitle, string content, Action confirm, Action cancel)
    {
        gameObject.SetActive(true);

        // Hides the close button and shows the options, so the dialog can only end through confirm
        // or cancel.
        closeButton.gameObject.SetActive(false);
        options.SetActive(true);
        
        // Clearing first stops callbacks from an earlier dialog from firing too. Close is added
        // before the caller's action, so the dialog is already hidden when that action runs and
        // the action can open another dialog.
        ConfirmEvent.RemoveAllListeners();
        ConfirmEvent.AddListener(Close);
        ConfirmEvent.AddListener(confirm.Invoke);

        CancelEvent.RemoveAllListeners();
        CancelEvent.AddListener(Close);
        CancelEvent.AddListener(cancel.Invoke);

        // Every dialog uses the error colour and sprite, whatever its content.
        infoPopupController.ShowPopup(title, subtitle, content, errorColor, errorSprite);
    }

    public void Close()
    {
        // Restoring the close button and hiding the options here resets the layout that ShowDialog
        // changed, so later plain popups show the close button again.
        infoPopupController.ClosePopup();

        options.SetActive(false);
        closeButton.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    #endregion
}

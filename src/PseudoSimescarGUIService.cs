/*
 * Supplies the concrete screen and popup names that the TellaDorGUIService base asks for through
 * its abstract members. The splash screen is the initial state, EmptyScreen is the null screen
 * that HideAllScreens switches to, and DefaultBlockPopupPrefab is the default popup.
 * GetInitialScreenState and GetNullScreenState index screenRegistry directly with these keys, so
 * those screens must already be registered under exactly these strings.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.HUD;
using TellaDor.Configuration;
/// <summary>
/// Implementación del servicio GUI del pseudosimescar
/// </summary>
public class PseudoSimescarGUIService : TellaDorGUIService
{

    public GameObject eventSystem;

    #region COM Prefab IDs

    public const string PREFAB_SCREEN_SPLASH = "SplashScreen";
    public const string PREFAB_SCREEN_NONE = "NONE";
    public const string PREFAB_SCREEN_BLANK = "BlankScreen";
    public const string PREFAB_SCREEN_CANCEL = "CANCEL";
    public const string PREFAB_SCREEN_INGAME_DEBUG = "DEBUG";
    public const string PREFAB_SCREEN_NULL = "EmptyScreen";


    public const string POPUP_DEFAULT = "DefaultBlockPopupPrefab";
    public const string POPUP_DEFAULT_SMALL = "DefaultBlockSmallPopupPrefab";
    public const string POPUP_SIM_LOAD = "LoadingAppPopupPrefab";
    public const string POPUP_LOGIN_BIO = "LoginByBioPopupPrefab";
    public const string POPUP_WEBCAM = "WebCamPromptPopupPrefab";
    public const string POPUP_INTERLUDE = "InterludePopupPrefab";
    public const string POPUP_MONITOR_SETTINGS = "MonitorSettingsPrefab";
    public const string GENERIC_POPUP = "GenericPopupTemplatePrefab";

    public const string CONFIRMATION_PRACTICE_POPUP_ID = "PracticeConfirmation";

    #endregion

    #region abstract methods

    public override ProxyScreen GetInitialScreenState()
    {
        return this.screenRegistry[PREFAB_SCREEN_SPLASH];
    }

    public override ProxyScreen GetNullScreenState()
    {
        return this.screenRegistry[PREFAB_SCREEN_NULL];
    }

    public override string GetNullScreenName()
    {
        return PREFAB_SCREEN_NULL;
    }

    public override string GetSplashScreenName()
    {
        return PREFAB_SCREEN_SPLASH;
    }

    public override void HideAllScreens()
    {
        this.ChangeScreen(PREFAB_SCREEN_NULL);
    }

    public override string GetDefaultPopupPrefabKey()
    {
        return POPUP_DEFAULT;
    }

    public override void ConfigureStateMachine()
    {
        //por defecto no hay state machine
    }

    #endregion


    public void EnableStandaloneInput()
    {
        
        // Switches off the BabelInputModule component on the assigned event system object.
        eventSystem.GetComponent<BabelInputModule>().enabled=false;
    }

}

/*
 * Registers itself with the GUI service during scene initialization and tracks whether the
 * orchestrator has finished loading, gating a spawning popup on that flag.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Services;
using Zenject;

public class SceneGUIService : AbstractService, ISceneGUIService
{
    readonly IGUIService _guiService;
    bool _initializationReady;
    public DiContainer Container { get; private set; }
    private SignalBus _signalBus;

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public SceneGUIService(ServiceHelper serviceHelper,
        DiContainer container,
        IGUIService guiService,
        SignalBus signalBus,
        IOrchestrator orchestrator) : base(serviceHelper)
    {
        Container = container;
        _guiService = guiService;
        // The flag is set once loading completes and is never reset here, so after the first load
        // the spawning popup is always allowed.
        orchestrator.OnLoadComplete += () => _initializationReady = true;
        _signalBus = signalBus;
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // A repeated initialization reports failure and skips both GUI registration and readiness.
        if (CheckInstance())
        {
            OnServiceFailed?.Invoke(this, ExceptionID.PopUpMessageService, ExceptionPriority.MEDIUM,
                string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
            return;
        }

        _guiService.SubscribeSceneGUI(this);
        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    private void HideSpawnPopup()
    {
        // Closes every open popup, not only the spawning one.
        _guiService.CloseAllPopups();
    }

    void ShowBeginSpawnPopup()
    {
        // Before load completion the call does nothing.
        if(_initializationReady)
            _guiService.ShowPopup(new PopUpData(PopUp.PopupType.NONE, "Spawning ..."));
    }

    public void FinalizeInScene()
    {
    }

    public void OnExerciseEndInScene()
    {
        IsServiceReady = false;
    }
}

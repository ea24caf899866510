/*
 * One row of a replay list: it shows a SessionInfo's date, hour, student, scenario and vehicle,
 * and its button downloads that session's replay. Scenario and vehicle codes become titles through
 * the simulator parameter database and are then localized. Loading stores the downloaded file
 * paths in the context service before sending Connect to the simulator FSM.
 */
using TellaDor.HUD;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services.RemoteFile;
using TellaDor.Configuration;

public class HFsmPIReplays : HWidget
{
    public string fsmEvent;

    private TellaDor.FsmFactory _playmakerFSMGameObject;

    private IRemoteFileService _remoteFileService;

    private IContextService _contextService;

    private IConfiguration _configuration;

    private ParamDB _paramDB;

    protected PlayMakerFSM simFSM;
    
    public Text dateText;
    public Text hourText;
    public Text studentNameText;
    public Text sceneText;
    public Text vehicleText;
    public Button loadReplayButton;
    public Image backgroundImage;

    public SessionInfo _SessionInfo { get; private set; }

    [Inject]
    private void Initialize(IRemoteFileService remoteFileService, IContextService contextService,
        TellaDor.FsmFactory playmakerFSMGameObject, IConfiguration configuration)
    {
        _playmakerFSMGameObject = playmakerFSMGameObject;
        _remoteFileService = remoteFileService;
        _contextService = contextService;
        _configuration = configuration;

        GameObject simFSMGO = _playmakerFSMGameObject.GetSimulatorFsm();
        simFSM = simFSMGO.GetComponent<PlayMakerFSM>();

        _paramDB = _configuration.OriginalSimParametersDB;
    }

    void Start()
    {
        // Start fills the texts, so _SessionInfo must already be set through ApplyData or
        // RefreshData.
        loadReplayButton.onClick.AddListener(LoadReplay);
        LoadFields();
    }

    void LoadFields() {
        dateText.text = _SessionInfo.Date;
        hourText.text = _SessionInfo.Hour;
        studentNameText.text = _SessionInfo.StudentName;
        string paramTitle = string.Empty;
        string paramAux = string.Empty;
        // A value of "-" means none and leaves the title empty; any other value must equal some
        // option's Value in the SCENARIO parameter, because First throws when nothing matches.
        if (!_SessionInfo.Scenery.Equals("-"))
        {
            paramTitle = _paramDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(_SessionInfo.Scenery)).Title;
        }

        if (!_SessionInfo.Vehicle.Equals("-"))
        {
            paramAux = _paramDB.GetParamByID("VEHICLE_TYPE").Values.First(x => x.Value.Equals(_SessionInfo.Vehicle)).Title;
        }

        sceneText.text = _localization.Get(paramTitle);
        vehicleText.text = _localization.Get(paramAux);

        // Alternating stripes: even rows such as 0 and 2 take the row colour, odd rows such as 1
        // stay white.
        if(_SessionInfo.RowIndex % 2 == 0)
            backgroundImage.color = HUDDefaultConstants.BackgroundColorRow;
        else
            backgroundImage.color = Color.white;

    }

    void LoadReplay()
    {
        // Remote_IP is the context variable the session row writes before it opens replays.
        RemoteFileDownloadPaths paths = _remoteFileService.DownloadRemoteReplay(_contextService.GetVariableValue<string>("Remote_IP"), _SessionInfo.SessionId);
        _contextService.SetVariableValue("ReplayFilePath", paths.ReplayPath);
        _contextService.SetVariableValue("TelemetryFilePath", paths.TelemetryPath);
        // The paths are stored first, so they are already in the context when the FSM handles
        // Connect.
        _playmakerFSMGameObject.GetSimulatorFsm().GetComponent<PlayMakerFSM>().SendEvent("Connect");
    }

    public override void ApplyData(object data)
    {
        // A non-null object of another type throws on this cast; null is stored and the refresh is
        // skipped.
        _SessionInfo = (SessionInfo)data;
        if (_SessionInfo == null) { return; }
        LoadFields();
    }

    public override void RefreshData(object data)
    {
        // Unlike ApplyData, null or a wrong type is ignored and the previous session is kept.
        if (!(data is SessionInfo)) { return; }
        _SessionInfo = (SessionInfo)data;
        LoadFields();
    }
}

/*
 * One row of a simulator session list: it shows a SimulatorNetSession's serial number, address,
 * student and running state, with connect and replay buttons. Both buttons first publish the
 * address and serial number as the Remote_IP and Remote_Serial_Number context variables; connect
 * also points the network service at the address and port and sends fsmEvent, while replay sends
 * Replay to the simulator FSM.
 */
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HFsmPISessionButton : HWidget {

    public string fsmEvent;

    [Inject]
    private TellaDor.FsmFactory playmakerFSMGameObject;

    [Inject]
    private INetworkService networkService;

    [Inject]
    private IContextService _contextService;

    protected PlayMakerFSM simFSM;

    public Text stateText;
    public Text serialNumberText;
    public Text ipText;
    public Text userNameText;
    public Button conectButton;
    public Button loadReplayButton;
    public Image activeStatusImage;
    public Image deactiveStatusImage;
    public Image backgroundImage;


    public SimulatorNetSession SimulatorNetSession { get; private set; }

    [Inject]
    protected void Initialize()
    {
        GameObject simFSMGO = playmakerFSMGameObject.GetSimulatorFsm();
        simFSM = simFSMGO.GetComponent<PlayMakerFSM>();
    }

    void Start()
    {
        // Start fills the texts, so SimulatorNetSession must already be set through ApplyData or
        // RefreshData.
        conectButton.onClick.AddListener(ConectToPI);
        loadReplayButton.onClick.AddListener(LoadReplay);
        LoadTextFields();
    }

    [SerializeField]
    protected ButtonDescriptionInfo buttonDescriptionData;

    void LoadTextFields()
    {
        serialNumberText.text = SimulatorNetSession.SerialNumber;
        ipText.text = SimulatorNetSession.Address;
        userNameText.text = SimulatorNetSession.Student.Name;
        // Status is compared with the name of SimulatorStatus.Simulation; only that state shows
        // the active image and enables connect, and any other status shows the stopped text and
        // disables it.
        if (SimulatorNetSession.Status.Equals(SimulatorStatus.Simulation.ToString()))
        {
            stateText.text = _localization.Get("Locution_0830"); //"En Servicio";      
            activeStatusImage.gameObject.SetActive(true);
            deactiveStatusImage.gameObject.SetActive(false);
            conectButton.interactable = true;
        }
        else
        {
            stateText.text = _localization.Get("Locution_0836");// "Parado";
            activeStatusImage.gameObject.SetActive(false);
            deactiveStatusImage.gameObject.SetActive(true);
            conectButton.interactable = false;
        }
        if (SimulatorNetSession.RowIndex % 2 == 0)
            backgroundImage.color = HUDDefaultConstants.BackgroundColorRow;
        else
            backgroundImage.color = Color.white;
    }

    void ConectToPI()
    {
        _contextService.SetVariableValue("Remote_IP", SimulatorNetSession.Address);
        _contextService.SetVariableValue("Remote_Serial_Number", SimulatorNetSession.SerialNumber);
        // Set before fsmEvent is sent, so the address and port are already in place when the FSM
        // reacts.
        networkService.SetSimulationAddress(SimulatorNetSession.Address, SimulatorNetSession.Port);
        if (ObjectUtil.IsNotNull(simFSM))
        {
            simFSM.SendEvent(fsmEvent);
        }
    }

    void LoadReplay()
    {    
        _contextService.SetVariableValue("Remote_IP", SimulatorNetSession.Address);
        _contextService.SetVariableValue("Remote_Serial_Number", SimulatorNetSession.SerialNumber);
        // The replays row reads Remote_IP when it downloads files, so it is written here before
        // Replay is sent.
        playmakerFSMGameObject.GetSimulatorFsm().GetComponent<PlayMakerFSM>().SendEvent("Replay");
    }

    public override void ApplyData(object data)
    {
        // A non-null object of another type throws on this cast; null is stored and the refresh is
        // skipped.
        SimulatorNetSession = (SimulatorNetSession)data;
        if (SimulatorNetSession == null) { return; }
        // Any serialized description is replaced by a fresh instance each time non-null data
        // arrives.
        buttonDescriptionData = new ButtonDescriptionInfo();
        LoadTextFields();
    }

    public override void RefreshData(object data)
    {
        // Null or a wrong type is ignored, and the current session stays.
        if (!(data is SimulatorNetSession)) { return; }
        SimulatorNetSession = (SimulatorNetSession)data;
        LoadTextFields();
    }

}

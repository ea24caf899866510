/*
 * Keeps one button per simulator session announced by the network service, and offers local-replay
 * selection and app shutdown. ResolvedDependencies subscribes to the session received and deleted
 * events, and OnDestroy removes both handlers. InitializeComponent wires the two buttons and
 * allows rows to be created. Sessions are identified by Address: a received batch adds buttons for
 * unknown addresses and refreshes known ones, while a deletion destroys the matching button.
 * Choosing a replay file stores its path and a matching telemetry path in the context, then sends
 * the LocalReplay event to the simulator state machine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TellaDor.Services;
using System.IO;
using System.Linq;
using System;
using SFB;

namespace TellaDor.HUD {
    public class HCOM_SimulatorSessions : AbstractHComponent, IEventSystemHandler {
        private INetworkService _networkService;
        private IContextService _contextService;
        private FsmFactory _playmakerFSMGameObject;
        private ICoroutineService _coroutineService;

        List<HFsmPISessionButton> devicesConnected = new List<HFsmPISessionButton>();
        private HDES_SimulatorSessions _simSessionDescriptor;

        private VerticalLayoutGroup _MenuGrid = null;

        /// <summary>
        /// Sessions that arrive while this is false get no row. The next received batch adds them,
        /// because any address without a button is added then.
        /// </summary>
        private bool iamReady = false;
        public VerticalLayoutGroup MenuGrid {
            get {
                if (this._MenuGrid == null) {
                    HDES_SimulatorSessions comp = base.GetComponent<HDES_SimulatorSessions>();
                    this._MenuGrid = comp.Grid;
                }

                return this._MenuGrid;
            }
            set {
                this._MenuGrid = value;
            }
        }

        protected PlayMakerFSM simFSM;
        private const string _fsmLocalReplayEvent = "LocalReplay";



        void Awake() {
            iamReady = false;
        }

        public override string ComponentID {
            get { return "HCOM_SimulatorSessions"; }
        }

        [Zenject.Inject]
        private void ResolvedDependencies(INetworkService networkService, IContextService contextService, FsmFactory playmakerFSMGameObject, ICoroutineService coroutineService) {
            // Only the first injection is kept, which also keeps the two network handlers from
            // being attached twice.
            if (ObjectUtil.IsNotNull(this._networkService)) return;
            _networkService = networkService;
            _contextService = contextService;
            _playmakerFSMGameObject = playmakerFSMGameObject;
            _coroutineService = coroutineService;
            _networkService.OnSimulationSessionReceived += HandleOnSimulationSessionReceived;
            _networkService.OnSimulationSessionDeleted += HandleOnSimulationSessionDeleted;

            UnityEngine.GameObject simGo = playmakerFSMGameObject.GetSimulatorFsm();
            this.simFSM = simGo.GetComponent<PlayMakerFSM>();
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            UnityEngine.Debug.Log(this.GetType().ToString() + " Initialize component ");

            base.InitializeComponent(screen, descriptor);

            this._simSessionDescriptor = (HDES_SimulatorSessions) descriptor;
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
            this.iamReady = true;

            this._simSessionDescriptor.LocalReplayButton.onClick.AddListener(SelectReplayFile);
            this._simSessionDescriptor.ShutdownButton.onClick.AddListener(onClickShutdown);
        }

        public override void ShowComponent(object screenData) {
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
        }

        /// <summary>
        /// After a button is removed, the first remaining one becomes the event system's selected
        /// object. An unknown address changes nothing.
        /// </summary>
        private void HandleOnSimulationSessionDeleted(string address) {

            HFsmPISessionButton HPISessionButton = (from hfsm in devicesConnected where hfsm.SimulatorNetSession.Address == address select hfsm).FirstOrDefault();
            if (HPISessionButton != null) {
                this.devicesConnected.Remove(HPISessionButton);
                Destroy(HPISessionButton.gameObject);
                MenuGrid.SetLayoutHorizontal();
                MenuGrid.SetLayoutVertical();

                if (devicesConnected.Count > 0)
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(devicesConnected[0].gameObject);

            }
        }

        /// <summary>
        /// The whole dictionary is walked on every event, and lastSession is not read. Row indices
        /// follow the order of allSessions.Values. When buttons already exist, each session is
        /// matched by Address and either refreshed or appended at the end of the grid.
        /// </summary>
        private void HandleOnSimulationSessionReceived(SimulatorNetSession lastSession, Dictionary<string, SimulatorNetSession> allSessions) {

            List<SimulatorNetSession> simulatorsSessions = allSessions.Values.ToList();
            if (devicesConnected.Count == 0) {
                //LOAD INITIAL LIST
                for (int i = 0; i < simulatorsSessions.Count; i++) {
                    simulatorsSessions[i].RowIndex = i;
                    AddSimulatorSession(simulatorsSessions[i]);
                }
                return;
            } else {

                for (int i = 0; i < simulatorsSessions.Count; i++) {
                    SimulatorNetSession bDevice = simulatorsSessions[i];
                    HFsmPISessionButton HPISessionButton = (from hfsm in devicesConnected where hfsm.SimulatorNetSession.Address == bDevice.Address select hfsm).FirstOrDefault();
                    bDevice.RowIndex = i;
                    if (HPISessionButton == null)
                        AddSimulatorSession(bDevice);
                    else
                        HPISessionButton.RefreshData(bDevice);
                }

            }

        }

        private void onClickShutdown() {
            AppQuit.CloseApp(_coroutineService);
        }


        private void AddSimulatorSession(SimulatorNetSession netSession) {
            if (!this.iamReady) return;

            HWidget hWidget = this._guiService.CreateHUDElement(netSession.GetType().ToString(), this.MenuGrid.gameObject);
            hWidget.ParentComponent = this;

            devicesConnected.Add(hWidget.GetComponent<HFsmPISessionButton>());
            hWidget.ApplyData(netSession);
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
        }

        /// <summary>
        /// Detaches the button listeners and both network handlers attached during injection and
        /// initialization.
        /// </summary>
        void OnDestroy() {
            this._MenuGrid = null;

            this._simSessionDescriptor.LocalReplayButton.onClick.RemoveListener(SelectReplayFile);
            if (_networkService != null) {
                
                _networkService.OnSimulationSessionReceived -= HandleOnSimulationSessionReceived;
                _networkService.OnSimulationSessionDeleted -= HandleOnSimulationSessionDeleted;
                
            }
            this._simSessionDescriptor.ShutdownButton.onClick.RemoveListener(onClickShutdown);

        }


        private void SelectReplayFile() {
            // The dialog opens at the root of the system drive and accepts a single file with the
            // smkrz extension. A null or empty result leaves the context and the state machine
            // untouched.
            string initialPath = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
            string title = "Select Replay File";
            var extensions = new[] {
                new ExtensionFilter ("Replay Files", "smkrz")
            };
            bool multiselect = false;
            var paths = StandaloneFileBrowser.OpenFilePanel(title, initialPath, extensions, multiselect);

            if (ObjectUtil.IsNotNull(paths) && paths.Length != 0) {
                string selectedFile = paths[0];
                string folder = Path.GetDirectoryName(selectedFile);

                // When selectedFile is rooted, Path.Combine returns it unchanged, so the stored
                // value is the chosen path.
                this._contextService.SetVariableValue("ReplayFilePath", Path.Combine(folder, selectedFile));

                //Get Replay telemetry file
                string telemetryPath = Path.Combine(folder, selectedFile.Replace("replay_", "telemetry_").Replace(".smkrz", ".csv"));
                // The telemetry file is looked for beside the replay by swapping the prefix and
                // extension, first as csv and then as smkt. For example, replay_7.smkrz is tried
                // as telemetry_7.csv and then as telemetry_7.smkt. An empty string is stored when
                // neither exists, so an earlier value is not reused.
                if (File.Exists(telemetryPath)) {
                    this._contextService.SetVariableValue("TelemetryFilePath", telemetryPath);
                } else {
                    telemetryPath = Path.Combine(folder, selectedFile.Replace("replay_", "telemetry_").Replace(".smkrz", ".smkt"));
                    if (File.Exists(telemetryPath)) {
                        this._contextService.SetVariableValue("TelemetryFilePath", telemetryPath);
                    } else {
                        this._contextService.SetVariableValue("TelemetryFilePath", string.Empty);
                    }
                }

                // The state machine is fetched again from the factory here instead of reading
                // simFSM; both come from GetSimulatorFsm.
                this._playmakerFSMGameObject.GetSimulatorFsm().GetComponent<PlayMakerFSM>().SendEvent(HCOM_SimulatorSessions._fsmLocalReplayEvent);
            }
        }
    }
}

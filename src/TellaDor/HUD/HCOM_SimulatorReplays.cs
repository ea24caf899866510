/*
 * Builds a list of replay sessions fetched from a remote simulator and drives a PlayMaker state
 * machine from the screen's buttons. InitializeComponent marks the component ready, wires the Back
 * and Update buttons and loads the list for the address held in the context variable "Remote_IP".
 * The sessions are sorted newest first and turned into one widget per session under the vertical
 * grid. Update asks the remote file service to reload that folder; when its callback fires, the
 * list is rebuilt and Continue is sent. Widgets are tracked in availableReplays, so later loads
 * refresh existing rows instead of duplicating them.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.ZMS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD {
    public class HCOM_SimulatorReplays : AbstractHComponent, IEventSystemHandler {

        private IRemoteFileService _remoteFileService;
        private IContextService _contextService;

        private List<SessionInfo> _currentReplaysInfo;

        List<HFsmPIReplays> availableReplays = new List<HFsmPIReplays>();
        private HDES_SimulatorReplays _simReplaysDescriptor;

        protected PlayMakerFSM simFSM;



        private const string _fsmBackEvent = "Back";
        private const string _fsmContinueEvent = "Continue";
        private const string _fsmUpdateEvent = "Update";

        private VerticalLayoutGroup _MenuGrid = null;

        /// <summary>
        /// Both add methods return early while this is false, so rows are only created after
        /// InitializeComponent has set it. Awake resets it.
        /// </summary>
        private bool iamReady = false;
        /// <summary>
        /// Lazily takes the grid from the descriptor component on the same object, caches it after
        /// the first read, and is cleared in OnDestroy.
        /// </summary>
        public VerticalLayoutGroup MenuGrid {
            get {
                if (this._MenuGrid == null) {
                    HDES_SimulatorReplays comp = base.GetComponent<HDES_SimulatorReplays>();
                    this._MenuGrid = comp.Grid;
                }

                return this._MenuGrid;
            }
            set {
                this._MenuGrid = value;
            }
        }

        [Zenject.Inject]
        private void ResolvedDependencies(IRemoteFileService remoteFileService, IContextService contextService, FsmFactory playmakerFSMGameObject) {
            // Only the first injection is kept; a later call leaves the original services and
            // state machine in place.
            if (ObjectUtil.IsNotNull(this._remoteFileService)) return;
            _remoteFileService = remoteFileService;
            _contextService = contextService;

            UnityEngine.GameObject simGo = playmakerFSMGameObject.GetSimulatorFsm();
            this.simFSM = simGo.GetComponent<PlayMakerFSM>();
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            UnityEngine.Debug.Log(this.GetType().ToString() + "Initialize component ");

            base.InitializeComponent(screen, descriptor);

            this._simReplaysDescriptor = (HDES_SimulatorReplays) descriptor;
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
            this.iamReady = true;

            _simReplaysDescriptor.BackButton.onClick.AddListener(GotoMainScreen);
            _simReplaysDescriptor.UpdateButton.onClick.AddListener(UpdateReplaysList);

            InitializeComponentsList();
        }

        public override void ShowComponent() {
            base.ShowComponent();
        }

        public override void ShowComponent(object screenData) {
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
        }

        private void InitializeComponentsList() {
            // An empty result skips sorting and row creation, but the serial number and address
            // labels are still written.
            this._currentReplaysInfo = _remoteFileService.GetAllRemoteReplays(_contextService.GetVariableValue<string>("Remote_IP"));
            if (_currentReplaysInfo.Count > 0) {
                SortReplayList();
                LoadReplaysList();
            }
            LoadSimulatorInfo();
        }

        private void SortReplayList() {
            // Date and Hour are joined and parsed as day/month/year with a 24-hour time, then
            // ordered descending so the most recent replay comes first. A string in any other
            // shape makes ParseExact throw.
            IFormatProvider culture = new CultureInfo("es-ES", true);

            _currentReplaysInfo = (from x in _currentReplaysInfo
                                   orderby DateTime.ParseExact(x.Date + " " + x.Hour, "dd/MM/yyyy HH:mm", culture) descending
                                   select x).ToList();
        }

        private void LoadReplaysList() {
            // With no rows yet, rows are appended in list order. Later loads walk the sorted list
            // from last to first and insert each unknown session at the top. For a sorted list A,
            // B of new sessions, B is inserted and then A above it, keeping newest first. Known
            // sessions, matched by SessionId, only get their data and RowIndex refreshed.
            if (availableReplays.Count == 0) {
                //Carga la lista por primera vez.
                for (int i = 0; i < this._currentReplaysInfo.Count; i++) {
                    this._currentReplaysInfo[i].RowIndex = i;
                    AddReplayInfo(this._currentReplaysInfo[i]);
                }
                return;
            } else {
                //Comprueba y actualiza la lista.
                for (int i = _currentReplaysInfo.Count - 1; i >= 0; i--) {
                    SessionInfo replayInfo = _currentReplaysInfo[i];
                    var sessionRes = (from hfsm in this.availableReplays where hfsm._SessionInfo.SessionId == replayInfo.SessionId select hfsm).ToList();
                    replayInfo.RowIndex = i;
                    if (sessionRes.Count == 0) {
                        this.AddReplayInfoInFirstPosition(replayInfo);
                    } else {
                        sessionRes.First().RefreshData(replayInfo);
                    }
                }
            }
        }

        /// <summary>
        /// The Update event is sent right away, before the reload completes; OnReplaysDownloaded
        /// sends Continue afterwards.
        /// </summary>
        private void UpdateReplaysList() {
            _remoteFileService.ReloadRemoteFolderInfo(_contextService.GetVariableValue<string>("Remote_IP"), OnReplaysDownloaded);
            if (ObjectUtil.IsNotNull(this.simFSM)) {
                this.simFSM.SendEvent(_fsmUpdateEvent);
            }
        }

        private void OnReplaysDownloaded() {
            InitializeComponentsList();
            if (ObjectUtil.IsNotNull(this.simFSM)) {
                this.simFSM.SendEvent(_fsmContinueEvent);
            }
        }

        private void LoadSimulatorInfo() {
            this._simReplaysDescriptor.SerialNumberText.text = this._contextService.GetVariableValue<string>("Remote_Serial_Number");
            this._simReplaysDescriptor.SimulatorPIText.text = this._contextService.GetVariableValue<string>("Remote_IP");
        }

        private void GotoMainScreen() {
            if (ObjectUtil.IsNotNull(this.simFSM)) {
                this.simFSM.SendEvent(_fsmBackEvent);
            }
        }


        private void AddReplayInfoInFirstPosition(SessionInfo replayInfo) {
            if (!this.iamReady) return;

            // The widget type is picked by the SessionInfo runtime type name, and sibling index 0
            // places the new row above every existing one.
            HWidget hWidget = this._guiService.CreateHUDElement(replayInfo.GetType().ToString(), this.MenuGrid.gameObject);
            hWidget.transform.SetSiblingIndex(0);
            hWidget.ParentComponent = this;

            availableReplays.Add(hWidget.GetComponent<HFsmPIReplays>());
            hWidget.ApplyData(replayInfo);
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
        }

        private void AddReplayInfo(SessionInfo replayInfo) {
            if (!this.iamReady) return;

            HWidget hWidget = this._guiService.CreateHUDElement(replayInfo.GetType().ToString(), this.MenuGrid.gameObject);
            hWidget.ParentComponent = this;

            availableReplays.Add(hWidget.GetComponent<HFsmPIReplays>());
            hWidget.ApplyData(replayInfo);
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
        }

        public override void HideComponent() {
            base.HideComponent();
        }

        public override string ComponentID {
            get { return "HCOM_SimulatorReplays"; }
        }

        void Awake() {
            iamReady = false;
        }
        /// <summary>
        /// Removes the button listeners added in InitializeComponent, so a destroyed component is
        /// no longer called back.
        /// </summary>
        void OnDestroy() {
            this._MenuGrid = null;
            _simReplaysDescriptor.BackButton.onClick.RemoveListener(GotoMainScreen);
            _simReplaysDescriptor.UpdateButton.onClick.RemoveListener(UpdateReplaysList);
        }
    }
}

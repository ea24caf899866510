/*
 * Fills the vehicle data HUD with telemetry panels chosen by the vehicle's HUD data. Outside
 * replay, that data comes from the remote vehicle's static info, after waiting for the vehicle
 * service and then the remote vehicle. In replay, it comes from the vehicle database entry named
 * by the loaded session, after waiting for the session info. Both paths end in LoadPanels, which
 * runs once. It clones a toggle and a container for each dynamic panel and pairs them so each
 * toggle shows or hides its panel. Static panels fill fixed slots from the descriptor.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_HudVehicleDataPanels : AbstractHComponent
    {
        protected HDES_PI_HudVehicleDataPanels _descriptor;
        [Inject] protected IContextService _contextService;
        [Inject] protected VehicleDynamics.IVehicleService _vehicleService;
        [Inject] protected ISimulatorModes _simulatorModes;

        [Inject] private IVehicleDatabaseService _vehicleDb;
        [Inject] private Services.Replay.ReplayFileManager _replayFile;
        
        /// <summary>
        /// Set as soon as LoadPanels passes its checks, so later calls from any path do nothing.
        /// </summary>
        protected bool _loaded;
        protected HUDVehicleData _hudVehicleData;
        /// <summary>
        /// One entry per dynamic panel, in the order the HUD data enumerates its panels; the first
        /// entry is shown at start.
        /// </summary>
        private List<DynamicPanelsSetting> _dynamicPanelsSettings = new List<DynamicPanelsSetting>();

        /// <summary>
        /// Picks the data source by simulator mode; each branch either loads now or subscribes a
        /// handler that unsubscribes itself.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_PI_HudVehicleDataPanels)descriptor;

            if (_simulatorModes.Mode != Mode.Replay)
            {
                if (_vehicleService.IsServiceReady)
                    GetHudVehicleData();
                else
                    _vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
            else
            {
                if (ObjectUtil.IsNull(_replayFile.Session))
                    _replayFile.OnSessionInfoLoaded += OnSessionInfoLoaded;
                else
                    GetReplayHudVehicleData();
            }
        }

        public override void ShowComponent(object screenData)
        {
            
        }

        private void OnVehicleServiceReady(Services.IService service)
        {
            _vehicleService.OnServiceReady -= OnVehicleServiceReady;
            GetHudVehicleData();
        }

        private void GetHudVehicleData()
        {
            if (_vehicleService.RemoteMotorVehicle == null)
                _vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            else
                GetRemoteHudVehicleData();
        }

        private void OnRemoteVehicle()
        {
            _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;    
            GetRemoteHudVehicleData();
        }

        private void GetRemoteHudVehicleData()
        {
            _hudVehicleData = _vehicleService.RemoteStaticInfo.HudData;
            LoadPanels();
        }

        private void OnSessionInfoLoaded()
        {
            _replayFile.OnSessionInfoLoaded -= OnSessionInfoLoaded;    
            GetReplayHudVehicleData();
        }

        private void GetReplayHudVehicleData()
        {
            // A missing database entry leaves the HUD data null, and LoadPanels then returns
            // without building anything.
            _hudVehicleData = !ObjectUtil.IsNull(_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle)) ? _vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle).HudData : null;
            LoadPanels();
        }

        protected void LoadPanels()
        {
            // Skips loading in replay when the telemetry file named by the TelemetryFilePath
            // context variable does not exist, when panels were already loaded, or when there is
            // no HUD data.
            if (((_simulatorModes.Mode == Mode.Replay) && !Services.Replay.ReplayFileManager.Exists(_contextService.GetVariableValue<string>("TelemetryFilePath"))) || _loaded || ObjectUtil.IsNull(_vehicleService) || ObjectUtil.IsNull(_hudVehicleData))
                return;
            _loaded = true;            

            LoadDynamicPanels();
            LoadStaticPanels();
        }

        private void LoadDynamicPanels()
        {
            foreach(var panel in _hudVehicleData.Panels)
            {
                // Only panels flagged for the dynamic telemetry area get a toggle; the others can
                // still appear as static panels.
                if (panel.Value.ShowInDynamicTelemetryPanel)
                {
                    // The descriptor's toggle and panel are templates; clones go under the same
                    // parents, so they sit beside them.
                    var dynamicToggle = UnityEngine.Object.Instantiate(_descriptor.DynamicToggle.gameObject, Vector3.zero, Quaternion.identity);
                    dynamicToggle.transform.SetParent(_descriptor.DynamicToggle.transform.parent, true);
                    dynamicToggle.GetComponentInChildren<Text>().text = Localization.Get(panel.Value.LocutionTitle);
                    dynamicToggle.SetActive(true);

                    var dynamicPanel = UnityEngine.Object.Instantiate(_descriptor.DynamicPanel, Vector3.zero, Quaternion.identity);
                    dynamicPanel.transform.SetParent(_descriptor.DynamicPanel.transform.parent, true);
                    SetDefaultRectTransform(dynamicPanel);
                    dynamicPanel.SetActive(true);
                    
                    // Panel content is loaded by the prefab's name through the container, scaled
                    // down to 0.42, then parented without keeping world position, so that local
                    // scale holds.
                    var panelContainer = _container.InstantiatePrefabResource(panel.Value.Panel.name);
                    SetOverrideRectTransform(panelContainer);
                    panelContainer.transform.SetParent(dynamicPanel.transform, false);

                    // The pair wires the toggle to the container's CanvasGroup alpha.
                    _dynamicPanelsSettings.Add(new DynamicPanelsSetting(dynamicToggle.GetComponent<Toggle>(), dynamicPanel.GetComponent<CanvasGroup>()));

                    LoadDescriptorsToComponents(panelContainer);
                    
                }
            }

            // Only the first dynamic panel is switched on and made fully visible, which gives a
            // default selection.
            if (_dynamicPanelsSettings.Count > 0)
            {
                _dynamicPanelsSettings[0].TogglePanel.isOn = true;
                _dynamicPanelsSettings[0].CanvasGroupPanelContainer.alpha = 1;
            }
        }



        protected virtual void LoadStaticPanels()
        {
            foreach (var staticPanel in _descriptor.StaticPanels)
            {
                HUDVehicleData.PanelClass panelClass;
                // Slots whose panel type is absent from the vehicle's HUD data stay empty.
                if(_hudVehicleData.Panels.TryGetValue(staticPanel.PanelType, out panelClass))
                {
                    var panelContainer = _container.InstantiatePrefabResource(panelClass.Panel.name);
                    SetDefaultRectTransform(panelContainer);
                    panelContainer.transform.SetParent(staticPanel.CanvasGroup.transform, false);

                    LoadDescriptorsToComponents(panelContainer);
                    
                }
            }
            
            
        }

        /// <summary>
        /// Anchors 0 to 1 with a zero size delta make the instance fill its parent exactly, with no
        /// offset or scaling.
        /// </summary>
        private static void SetDefaultRectTransform(GameObject instance)
        {
            var rectTransformDefault = instance.GetComponent<RectTransform>();
            rectTransformDefault.anchorMax = Vector2.one;
            rectTransformDefault.anchorMin = Vector2.zero;
            rectTransformDefault.sizeDelta = Vector2.zero;
            rectTransformDefault.localPosition = Vector3.zero;
            rectTransformDefault.localScale = Vector3.one;
            rectTransformDefault.anchoredPosition = Vector2.zero;
        }

        private static void SetOverrideRectTransform(GameObject instance)
        {
            var transformOverride = instance.GetComponent<RectTransform>();
            transformOverride.localScale = new Vector3(0.42f,0.42f,1);
        }


    }

    /// <summary>
    /// Links a dynamic panel's toggle to its container: on sets alpha 1, off sets alpha 0. Only
    /// alpha changes.
    /// </summary>
    class DynamicPanelsSetting
    {
        public Toggle TogglePanel;
        public CanvasGroup CanvasGroupPanelContainer;

        public DynamicPanelsSetting(Toggle toggle, CanvasGroup canvasGroup)
        {
            TogglePanel = toggle;
            CanvasGroupPanelContainer = canvasGroup;

            // The listener ignores the passed value and reads isOn from the stored toggle.
            TogglePanel.onValueChanged.AddListener((bool a) => { ToggleValueChanged(TogglePanel); });
        }

        private void ToggleValueChanged(Toggle togglePanel)
        {
            CanvasGroupPanelContainer.alpha = togglePanel.isOn ? 1 : 0;
        }
    }
}

/*
 * Spawns the vehicle's dashboard panel prefabs under this screen: either the DASHBOARD panels on a
 * monitor, or the DASHBOARD_VR panel on a VR pivot attached to the vehicle model. ShowScreen does
 * nothing when touch-screen dashboards are configured, and destroys this component when no monitor
 * index is configured. When the configuration says there is no dashboard screen, panels are
 * repositioned and rescaled for the game screen, and they are faded with the camera pivot so they
 * show only while driving. HideScreen removes the camera subscription and, for touch screens, sets
 * an output module parameter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.VR;
using AWSCamera = TellaDor.Services.AWSCamera;
using UnityEngine.Serialization;


namespace TellaDor.HUD
{
    public class HSCR_VehicleDashboard : AbstractHScreen
    {
        /// <summary>
        /// Starts true; SpawnDashboards sets it false when any panel is shown in the game screen.
        /// Its value then decides both the camera subscription in ShowScreen and the unsubscription
        /// in HideScreen.
        /// </summary>
        private bool _isDashboardFull = true;
        /// <summary>
        /// Canvas groups of the spawned panels. The list is rebuilt on each ShowScreen when the
        /// dashboard is not full, and the camera pivot handler fades these groups.
        /// </summary>
        private List<CanvasGroup> _dashboardCanvasGroup = new List<CanvasGroup>();

        [Inject] private VehicleDynamics.IVehicleService _vehicleService;
        [Inject] private IAWSCameraService cameraService = null;
        [Inject] private IOutputService _outputService = null;

        /// <summary>
        /// Optional; when bound, the leap-interactable HUD components of each spawned panel are
        /// passed to a newly created interaction system.
        /// </summary>
        [InjectOptional]
        private VRUILeapInteractionManager.VRUILeapInteractionManagerFactory _leapInteractSystemFactory = null;

        /// <summary>
        /// Optional; without it, VR panels are placed at the local origin with no rotation.
        /// </summary>
        [InjectOptional]
        private IGlobalVRService _globalVRService = null;

        [SerializeField]
        private bool _isVrScreen = false;

        public override bool IsVRScreen
        {
            get { return _isVrScreen; }
        }

        /// <summary>
        /// Returns the configured monitor index, or -1 when Product_Dashboard_screen is missing; -1
        /// makes ShowScreen destroy this component.
        /// </summary>
        public override int GetMonitorIndexForThisScreen()
        {
            return _configuration.TryGetValue("Product_Dashboard_screen", out int value) ? value : -1;
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        /// <summary>
        /// In VR, SpawnPivotVR instantiates a new pivot on every call, so each call creates another
        /// pivot instance.
        /// </summary>
        public override Transform GetRootPivot()
        {
            var pivot = transform;
            if (IsVRScreen)
            {
                pivot = SpawnPivotVR().transform;
            }
            return pivot;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        public override void ShowScreen(object screenData)
        {
            if (UsesTouchScreen())
            {
                return;
            }

            // DestroyImmediate(this) removes only this component, not its GameObject, and nothing
            // is spawned.
            if (GetMonitorIndexForThisScreen() == -1)
            {
                DestroyImmediate(this);
                return;
            }

            // SpawnDashboards
            List<GameObject> instantiated = IsVRScreen ? SpawnDashboardsVr() : SpawnDashboards();
            // This check must come after spawning, because SpawnDashboards is what clears
            // _isDashboardFull; the VR path never clears it.
            if (!_isDashboardFull)
            {
                cameraService.OnCameraPivotChanged += CameraServiceOnCameraPivotChanged;

                _dashboardCanvasGroup.Clear();
                foreach (GameObject go in instantiated)
                {
                    _dashboardCanvasGroup.Add(go.GetComponent<CanvasGroup>());
                }
            }

            foreach (GameObject go in instantiated)
            {
                base.ShowScreenChildInstance(go);
            }

            if (_leapInteractSystemFactory != null)
            {
                foreach (var go in instantiated)
                {
                    // Only AbstractHComponent children that also implement IVRLeapInteractable are
                    // collected, and one interaction system is created per panel.
                    IVRLeapInteractable[] interactables = go.GetComponentsInChildren<AbstractHComponent>().OfType<IVRLeapInteractable>().ToArray();
                    _leapInteractSystemFactory.Create(interactables);
                }
            }
        }

        private void CameraServiceOnCameraPivotChanged(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type)
        {
            foreach (CanvasGroup group in _dashboardCanvasGroup)
            {
                // Each group's alpha becomes 1 for the DRIVING pivot type and 0 for any other
                // type.
                group.alpha = type.Equals(AWSCamera.PIVOT_TYPE.DRIVING) ? 1 : 0;
            }
        }

        /// <summary>
        /// Only the DASHBOARD (main), DASHBOARD2 and DASHBOARD3 panels are spawned. Other panel types in the
        /// vehicle HUD data are ignored.
        /// </summary>
        private List<GameObject> SpawnDashboards()
        {
            List<GameObject> instantiatedDashboards = new List<GameObject>();
            foreach (KeyValuePair<HUDVehicleData.PanelType, HUDVehicleData.PanelClass> hudDataPanel in _vehicleService.StaticInfo.HudData.Panels)
            {
                if (hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD ||
                    hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD2 ||
                    hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD3)
                {
                    var instance = container.InstantiatePrefab(hudDataPanel.Value.Panel);
                    // Setting transform.parent keeps the prefab's world pose; the rotation is then
                    // reset to match the parent.
                    instance.transform.parent = transform;
                    instance.transform.localRotation = Quaternion.identity;
                    // Repositioning and scaling apply only when the panel is flagged for the game
                    // screen and Configuration_HasDashboardScreen exists and equals 0; a missing
                    // key keeps the prefab's placement.
                    if (hudDataPanel.Value.ShowInGameScreen && _configuration.TryGetValue("Configuration_HasDashboardScreen", out float hasDashboardScreen) && hasDashboardScreen == 0)
                    {
                        _isDashboardFull = false;
                        UpdatePosition(hudDataPanel, instance);
                        UpdateScale(hudDataPanel, instance);
                    }

                    instantiatedDashboards.Add(instance);
                }
            }

            return instantiatedDashboards;
        }

        private void UpdatePosition(KeyValuePair<HUDVehicleData.PanelType, HUDVehicleData.PanelClass> hudDataPanel, GameObject instance)
        {
            var auxPos = new Vector3(hudDataPanel.Value.LocalPosition.x, hudDataPanel.Value.LocalPosition.y, hudDataPanel.Value.LocalPosition.z);

            var localConfiguration = _vehicleService.StaticInfo.MotorVehicle.SerializedSettings.DashboardSettings;
            // A configured X of 0, or no value, keeps the stored X; otherwise the stored X is
            // shifted. For example, stored 1 with config 0.5 and vehicle offset 0.1 gives 1.6.
            if (_configuration.TryGetValue("Configuration_DashboardPosX", out float pos_x) && pos_x != 0)
            {
                auxPos.x += (pos_x + localConfiguration.OffsetPosX);
            }
            // Unlike X, Y is replaced rather than added to: config 0.3 with offset 0.05 gives
            // 0.35, whatever the stored Y was.
            if (_configuration.TryGetValue("Configuration_DashboardPosY", out float pos_y) && pos_y != 0)
            {
                auxPos.y = pos_y + localConfiguration.OffsetPosY;
            }

            instance.transform.localPosition = auxPos;
        }

        private void UpdateScale(KeyValuePair<HUDVehicleData.PanelType, HUDVehicleData.PanelClass> hudDataPanel, GameObject instance)
        {
            // A configured scale of exactly 1, or no value, falls back to the panel's own
            // LocalScale. Any other value scales X and Y uniformly and fixes Z at 1; for example,
            // 0.8 gives (0.8, 0.8, 1).
            if (_configuration.TryGetValue("Configuration_DashboardScale", out float config_scale) && config_scale != 1)
            {
                instance.transform.localScale = new Vector3(config_scale, config_scale, 1);
            }
            else
            {
                instance.transform.localScale = hudDataPanel.Value.LocalScale;
            }
        }

        private bool UsesTouchScreen()
        {
            // A missing key, or any exception from the configuration lookup, counts as no touch
            // screen; any nonzero value means touch screens are used.
            try
            {
                if (!_configuration.TryGetValue("Configuration_Uses_TouchScreenDashboards", out int usesTouchScreen))
                    return false;

                return usesTouchScreen != 0;
            }
            catch
            {
                return false;
            }
        }

        private List<GameObject> SpawnDashboardsVr()
        {
            List<GameObject> instantiatedDashboards = new List<GameObject>();
            // Nothing is spawned unless the GUI service reports VR as active and this screen is
            // marked as VR, so the returned list can be empty.
            if (_GUIService.IsVRActive && IsVRScreen)
            {
                foreach (KeyValuePair<HUDVehicleData.PanelType, HUDVehicleData.PanelClass> hudDataPanel in _vehicleService.StaticInfo.HudData.Panels)
                {
                    if (hudDataPanel.Key == HUDVehicleData.PanelType.DASHBOARD_VR)
                    {
                        var instance = container.InstantiatePrefab(hudDataPanel.Value.Panel);
                        instance.transform.parent = transform;
                        if (_globalVRService != null)
                        {
                            var pos = _globalVRService.GetCalibratedPosition(CalibrableObject.CalibrablePiece.VehicleDashboard);
                            // A calibrated value equal to INVALID_POSITION falls back to a zero
                            // offset or to identity rotation; the rotation is read as Euler
                            // angles.
                            instance.transform.localPosition = pos != CalibrableObject.INVALID_POSITION ? pos : Vector3.zero;
                            var rot = _globalVRService.GetCalibratedRotation(CalibrableObject.CalibrablePiece.VehicleDashboard);
                            instance.transform.localRotation = rot != CalibrableObject.INVALID_POSITION ? Quaternion.Euler(rot) : Quaternion.identity;
                        }
                        else
                        {
                            instance.transform.localPosition = Vector3.zero;
                            instance.transform.localRotation = Quaternion.identity;
                        }
                        // Scale is forced to one, whatever scale the prefab had.
                        instance.transform.localScale = Vector3.one;

                        instantiatedDashboards.Add(instance);
                    }
                }
            }

            return instantiatedDashboards;
        }

        private GameObject SpawnPivotVR()
        {
            // The prefab's world pose is read before instantiation because the non-handlebar
            // branch reuses it as a local pose under the new parent.
            var pivot = _vehicleService.StaticInfo.HudData.pivotDashboardVR;
            // Save global position and rotation
            var globalPosition = pivot.transform.position;
            var globalRotation = pivot.transform.rotation;

            // The instance's local pose is saved right after instantiation so the handlebar branch
            // can restore it, since assigning transform.parent keeps the world pose.
            var instance = container.InstantiatePrefab(pivot);
            // Save local position and rotation 
            var localPosition = instance.transform.localPosition;
            var localRotation = instance.transform.localRotation;

            var handlebarOwner = _vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();
            // The parent is chosen in this order: the handlebar of a HandlebarDescriptor, then the
            // camera pivot parent, then the vehicle model root.
            if (handlebarOwner)
            {
                instance.transform.parent = handlebarOwner.handlebar;
                instance.transform.localPosition = localPosition;
                instance.transform.localRotation = localRotation;
            }
            else
            {
                var cameraOwner = _vehicleService.MainVehicle.Model3D.GetComponent<CameraParentDescriptor>();
                if (cameraOwner != null)
                {
                    instance.transform.SetParent(cameraOwner.CameraPivotParent.transform);
                }
                else
                {
                    instance.transform.SetParent(_vehicleService.MainVehicle.Model3D.transform);
                }

                instance.transform.localPosition = globalPosition;
                instance.transform.localRotation = globalRotation;
            }

            return instance;
        }

        /// <summary>
        /// Both navigation overrides do nothing on this screen.
        /// </summary>
        public override void GoBack()
        {
        }

        public override void GoFront()
        {
        }

        public override void HideScreen()
        {
            // base.HideScreen runs first; the unsubscription then matches the subscription made in
            // ShowScreen when the dashboard was not full.
            base.HideScreen();
            if (!_isDashboardFull)
            {
                cameraService.OnCameraPivotChanged -= CameraServiceOnCameraPivotChanged;
            }

            if (UsesTouchScreen())
            {
                // Touch-screen dashboards were never spawned; instead, an output module parameter
                // is set with (0, 0).
                _outputService.ChangeBabelModuleParameter(0, 0);
            }
        }
    }
}

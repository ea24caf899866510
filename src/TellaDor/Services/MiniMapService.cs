/*
 * Builds and drives the in-game minimap. InitializeInScene instantiates the minimap prefab through
 * the creation service, parents it under this object, places its LogicMinimap over the scenery
 * centre and starts with vehicle relocation disabled. SetMinimapConfig needs InitializeInScene to
 * have run first. It wires the minimap to the HUD panel descriptor, initializes it and adds icons
 * for points of interest, the instructor's main vehicle and the user's remote vehicle. Only after
 * that does EnableMiniMap show or hide the panel and swap the "PI" input map.
 */
using UnityEngine;
using Zenject;
using TellaDor.HUD;
using VehicleDynamics;
using minimap;
using TellaDor.Configuration;
using TellaDor.Services.SceneryService;

namespace TellaDor.Services 
{
    public class MiniMapService : MonoService, IMiniMapService
    {
        public LogicMinimap MiniMap { get { return _miniMapComponent; } }
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public MinimapUserVehicleRelocation MinimapUserVehicleRelocation { get { return _minimapUserVehicleRelocation; } }




        #region Editor Interface
        /// <summary>
        /// Prefab and icon templates assigned in the editor. CreateIcons gives the two icons their
        /// targets at runtime.
        /// </summary>
        [SerializeField]
        private GameObject _miniMapPrefab;
        [SerializeField]
        private bl_MMItemInfo _playerIcon;
        [SerializeField]
        private bl_MMItemInfo _instructorIcon;
        #endregion Editor Interface

        #region Minimap instance
        private MinimapUserVehicleRelocation _minimapUserVehicleRelocation;
        private LogicMinimap _miniMapComponent;
        private GameObject _minimap;
        #endregion Minimap instance

        #region Injections
        [Inject]
        private IVehicleService _vehicleService;
        [Inject]
        private IGameObjectCreationService _gameObjectCreationService;
        [Inject]
        private IGUIService _guiService;
        [Inject]
        private IConfiguration _configuration;
        [Inject]
        private IInputMapService _inputMapService;
        [Inject]
        private ISceneryService _sceneryService;
        [Inject]
        private ITrafficService _trafficService;
        [Inject]
        private IVehicleSpawnerService _vehicleSpawnerService;
        #endregion Injections

        private HDES_IG_MinimapPanel _minimapDescriptor;

        /// <summary>
        /// Set by SetMinimapConfig; until then EnableMiniMap only toggles the relocation component.
        /// </summary>
        private bool _miniMapConfigured = false;
               
        public void EnableMiniMap(bool enabled)
        {
            if (_miniMapConfigured)
            {
                _minimap.SetActive(enabled);
                // The CanvasGroup hides the panel, and turning off interactable and blocksRaycasts
                // stops it catching clicks while hidden.
                _minimapDescriptor.RootPanel.GetComponent<CanvasGroup>().alpha = enabled ? 1 : 0;
                _minimapDescriptor.RootPanel.GetComponent<CanvasGroup>().interactable = enabled;
                _minimapDescriptor.RootPanel.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
                // The "PI" input map runs opposite to the minimap: showing the map turns it off,
                // and hiding the map turns it back on.
                _inputMapService.SetMapEnabled("PI", !enabled);
            }
            _minimapUserVehicleRelocation.enabled = enabled;
        }

        public void SetMinimapConfig(IHComponentDescriptor descriptor)
        {
            // Descriptors of any other type are ignored and leave the minimap unconfigured.
            if (descriptor is HDES_IG_MinimapPanel)
            {
                _minimapDescriptor = (HDES_IG_MinimapPanel)descriptor;
                _miniMapComponent.MMUIRoot = _minimapDescriptor.Background.GetComponent<RectTransform>();
                _miniMapComponent.MapCanvas = _minimapDescriptor.miniMapCanvas;
                _miniMapComponent.DragArea = _minimapDescriptor.DragArea.GetComponent<MinimapDragArea>();

                // The culling mask is set only when the scenery service is ready; otherwise the
                // camera keeps the mask from the prefab.
                if (_sceneryService.IsServiceReady)
                    _miniMapComponent.MinimapCamera.cullingMask = (int)_configuration.GetSetting<MinimapSetting>().MinimapLayers;

                _miniMapComponent.Init();
                
                EnablePOIIcons();
                CreateIcons();
                _miniMapConfigured = true;
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, (int)ExceptionTypes.SceneServiceManager_ERROR, (int)ErrorNumbers.ERROR_SSM_SERVICE_HAS_ALREADY_BEEN_INSTANCED, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            _minimap = _gameObjectCreationService.Create(_miniMapPrefab);
            // Parenting comes first because the relocation component is then searched for among
            // this object's children, which now include the minimap.
            this.transform.AddChildAndResetItsLocalPositionAndRotation(_minimap.transform);
            _minimapUserVehicleRelocation = this.gameObject.GetComponentInChildren<MinimapUserVehicleRelocation>();
            // Runs before configuration, so this only disables the relocation component.
            EnableMiniMap(false);

            _miniMapComponent = _minimap.GetComponentInChildren<LogicMinimap>();
            // The minimap is placed 20 units up, at the scenery centre's x and z.
            _miniMapComponent.transform.position = new Vector3(_configuration.GetSetting<BasicScenerySetting>().SceneryCentre.x, 20, _configuration.GetSetting<BasicScenerySetting>().SceneryCentre.z);

            _minimapUserVehicleRelocation.Initialize(this, _trafficService, _vehicleSpawnerService, _guiService);
            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        public void FinalizeInScene()
        {

        }

        public void OnExerciseEndInScene()
        {
            // Restores the "PI" input map in case the exercise ends while the minimap is shown.
            _inputMapService.SetMapEnabled("PI", true);
            IsServiceReady = false;                            
        }
                

        private void CreateIcons()
        {
            _instructorIcon.Target = _vehicleService.MainVehicle.Model3D.transform;
            _miniMapComponent.CreateNewItem(_instructorIcon);

            // If the remote vehicle does not exist yet, its icon is added when OnRemoteVehicle
            // fires. The handler unsubscribes itself, so the icon is added only once.
            if (_vehicleService.RemoteMotorVehicle != null)
            {
                var userVehicleTransform = _vehicleService.RemoteMotorVehicle.GraphicVehicle.transform;
                _playerIcon.Target = userVehicleTransform;
                _miniMapComponent.CreateNewItem(_playerIcon);
            }
            else            
                _vehicleService.OnRemoteVehicle += OnVehicleReady;                        
        }

        private void EnablePOIIcons()
        {
            // Only point-of-interest descriptors that are present and active when the minimap is
            // configured get icons.
            var pois = GameObject.FindObjectsOfType<PointOfInterestDescriptor>();
            foreach (var poi in pois)
            {
                _miniMapComponent.CreateNewItem(poi.ItemInfo);
            }
        }

        private void OnVehicleReady()
        {            
            _vehicleService.OnRemoteVehicle -= OnVehicleReady;
            var userVehicleTransform = _vehicleService.RemoteMotorVehicle.Transform;
            _playerIcon.Target = userVehicleTransform;
            _miniMapComponent.CreateNewItem(_playerIcon);
        }

    }

}

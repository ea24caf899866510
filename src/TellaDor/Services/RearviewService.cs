/*
 * Manages a vehicle's rearview mirrors. Once the main vehicle is ready, or at once in replay mode,
 * it places the mirror pivots, sorts the descriptors registered through AddRearview, and
 * configures each mirror camera from a RearviewConfiguration asset. It also gathers mirror
 * materials and selection highlights, and adapts the cameras to the Enviro sky when the
 * environment type is Unity. Tick lets the driver cycle through mirrors with a button and steer
 * the selected mirror camera with two axes while a popup is shown; it also randomizes or checks
 * mirror regulation. FinalizeInScene releases render textures and destroys the pivots.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    using TellaDor.Configuration;
    using TellaDor.HUD;
    using static TellaDor.Services.EnvironmentService.EnvironmentInstaller.Settings;
    using VehicleFactory;
    using EnvironmentService;
    using TellaDor.SimulatorModes;
    using VehicleDynamics;

    public class RearviewService : AbstractService, IRearviewService, ISceneService, IDisposable, ITickable
    {
        #region Fields
                
        private IInputService inputService = null;
        private IGUIService _guiService = null;
        private ISimulatorModes simMode = null;
        private IVehicleService vehicleService = null;
        private IVehicleFactoryService vehicleFactoryService = null;
        private IInputMapService inputmapService = null;
        private IEnvironmentService environmentService = null;
        

        /// <summary>
        /// Injected by Zenject; only EnvironmentType.Unity triggers the Enviro camera setup.
        /// </summary>
        [Inject]
        private EnvironmentType environmentType;

        private GameObject _camera;
        /// <summary>
        /// Time.time in seconds of the last selection or axis input; CheckToHidePopup measures the
        /// timeout from it.
        /// </summary>
        private float _popupStartTime;
        /// <summary>
        /// True while a mirror popup is open, so Tick keeps polling for the timeout.
        /// </summary>
        private bool _checkForTimeout = false;

        private const string LogTag = "RearviewService";
        /// <summary>
        /// Every RearviewDescriptor under the pivots, or in replay under the scene root holding
        /// one; only its length is compared with the registered list.
        /// </summary>
        private RearviewDescriptor[] _initialRearviewsDescriptor;
        /// <summary>
        /// Descriptors registered through AddRearview, sorted by IdOrder in LoadConfiguration and
        /// cycled by OnNextCameraConf.
        /// </summary>
        private List<RearviewDescriptor> _rearviews = new List<RearviewDescriptor>();

        /// <summary>
        /// Mirrors whose configuration has HIGH or MID_HIGH render priority; only these are
        /// randomized and checked for regulation.
        /// </summary>
        private List<RearviewDescriptor> _primaryRearviews = new List<RearviewDescriptor>();
        private List<RearviewDescriptor> _secondaryRearviews = new List<RearviewDescriptor>();

        /// <summary>
        /// -1 means no mirror has been selected yet, so the first button press picks index 0.
        /// </summary>
        private int currentRearviewIndex = -1;
        private RearviewDescriptor currentRearview = null;

        private RearviewConfiguration _rearviewsConfigurations = null;
        /// <summary>
        /// Highlight renderers keyed by object name; OnNextCameraConf looks them up as Selection_
        /// plus the mirror name.
        /// </summary>
        private Dictionary<string, SkinnedMeshRenderer> _selectionRearviewsDictionary = new Dictionary<string, SkinnedMeshRenderer>();
        private SkinnedMeshRenderer currentSeletionRearview = null;

        /// <summary>
        /// Despite its name, this holds the mirror mesh renderers whose shared materials feed the
        /// left and right material lists.
        /// </summary>
        private List<SkinnedMeshRenderer> _rearviewsDescriptor = new List<SkinnedMeshRenderer>();

        private const string rightCons = "Right";
        private const string leftCons = "Left";

        /// <summary>
        /// Unlit mirror materials split by side; SwitchLeftRearviews and SwitchRightRearviews write
        /// their _State property.
        /// </summary>
        private List<Material> _leftMaterialRearview = new List<Material>();
        private List<Material> _rightMaterialRearview = new List<Material>();

        private string shaderUnlit = "CustomShaders/DefaultUnlit";

        private GameObject _rearviewPivots = null;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event Action<bool> OnRightSwitched;
        public event Action<bool> OnLeftSwitched;

        /// <summary>
        /// The correct range handed to CheckSingleMirror and RandomizeSingleMirror, -3 to 3 on x
        /// and y with z fixed at zero.
        /// </summary>
        private Vector3 _correctAnglesMinValue = new Vector3(-3f, -3f, 0f);
        private Vector3 _correctAnglesMaxValue = new Vector3(3f, 3f, 0f);

        /// <summary>
        /// Outer bounds handed to RandomizeSingleMirror along with the correct range; they are not
        /// symmetric (x -6 to 7, y -10 to 9).
        /// </summary>
        private Vector3 _randomCapAnglesMinValue = new Vector3(-6f, -10f, 0f);
        private Vector3 _randomCapAnglesMaxValue = new Vector3(7f, 9f, 0f);

        /// <summary>
        /// Static, so the list is shared by every instance: SetConfigurationRearview fills it, the
        /// Enviro setup reads it and FinalizeInScene clears it.
        /// </summary>
        private static List<Camera> _rearviewCameras = new List<Camera>();

        /// <summary>
        /// Seconds without axis input before the popup closes; the Range attribute limits inspector
        /// edits to 1 through 5.
        /// </summary>
        [Range(1, 5)]
        public float rearviewConfigurationPopupTimeout = 5;

        #endregion

        #region Interface
        public List<RearviewDescriptor> Rearviews { get { return _rearviews; } set { _rearviews = value; } }
        public RearviewConfiguration RearviewsConfigurations { get { return _rearviewsConfigurations; } set { _rearviewsConfigurations = value; } }
        #endregion

        #region Initialization
        public RearviewService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        /// <summary>
        /// Zenject method injection; every service stored here is used from InitializeInScene
        /// onward.
        /// </summary>
        [Inject]
        public void Resolve(IInputService inputService, IGUIService guiService, ISimulatorModes simMode, IVehicleService vehicleService, IVehicleFactoryService vehicleFactoryService, IInputMapService inputmapService, IEnvironmentService environmentService)
        {
            this.inputService = inputService;
            _guiService = guiService;

            this.simMode = simMode;
            this.vehicleService = vehicleService;
            this.vehicleFactoryService = vehicleFactoryService;
            this.inputmapService = inputmapService;
            this.environmentService = environmentService;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance reports a prior initialization, SERVICE_ALREADY_INITIALIZED is
            // raised and the existing setup is left untouched.
            if(CheckInstance())
            {
                OnServiceFailed?.Invoke(this, MODULE.RearviewService, ERROR.SERVICE_ALREADY_INITIALIZED, String.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            // In replay mode setup runs at once against objects already in the scene; otherwise it
            // waits for the vehicle service's ready callback, because setup reads the main
            // vehicle's model.
            if (this.simMode.IsReplayMode())
            {
                InitiatizeOnVehicleReady();
                return;
            }

            this.vehicleService.SubscribeVehicleReady(InitiatizeOnVehicleReady);
        }

        private void InitiatizeOnVehicleReady()
        {
            // With no mirrors the service still reports ready, and _hasrearviews staying false
            // keeps Tick idle.
            _hasrearviews = CheckHasRearViews();

            if (!_hasrearviews)
            {
                IsServiceReady = true;
                OnServiceReady?.Invoke(this);
                return;
            }

            // The order matters: pivots must exist before LoadConfiguration reads
            // _initialRearviewsDescriptor, and LoadConfiguration fills _rearviewCameras, which
            // ConfigurateEnviro later walks.
            CreateRearviewPivots();
            LoadConfiguration();

            // Live mode reads mirror renderers and highlights from the vehicle's
            // SelectionRearviewsDescriptor; replay finds that descriptor in the scene and loads no
            // selection highlights.
            if (!this.simMode.IsReplayMode())
            {
                LoadRearviewsObjects();
                LoadSelectionRearviews();
            }

            if (this.simMode.IsReplayMode())
            {
                this.LoadRearviewsObjectsReplay();
            }

            if (this.environmentType.Equals(EnvironmentType.Unity))
            {
                // If the environment service is not ready yet, the Enviro setup is deferred to its
                // ready event, while this service still reports ready now.
                if (environmentService.IsServiceReady)
                {
                    ConfigurateEnviro();
                }
                else
                {
                    environmentService.OnServiceReady += EnvironmentServiceOnServiceReady;
                }
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);

        }

        /// <summary>
        /// Live mode looks for a VehicleRearviewsDescriptor on the main vehicle's model; replay
        /// accepts any RearviewDescriptor in the scene.
        /// </summary>
        private bool CheckHasRearViews()
        {
            if (!simMode.IsReplayMode())
            {

                return vehicleService.MainVehicle.Model3D.GetComponent<VehicleRearviewsDescriptor>() != null;
            }

            return UnityEngine.Object.FindObjectOfType<RearviewDescriptor>() != null;
        }

        private void EnvironmentServiceOnServiceReady(IService service)
        {
            // Unsubscribing first makes this handler run only once, even if the event fires again.
            environmentService.OnServiceReady -= EnvironmentServiceOnServiceReady;
            ConfigurateEnviro();
        }

        public void FinalizeInScene()
        {
            _rearviewsConfigurations = null;
            this._selectionRearviewsDictionary.Clear();
            _selectionRearviewsDictionary = null;

            _rearviewsDescriptor = null;

            _leftMaterialRearview.Clear();
            _leftMaterialRearview = null;

            _rightMaterialRearview.Clear();
            _rightMaterialRearview = null;

            // The static camera list is cleared so that a later scene starts empty.
            _rearviewCameras.Clear();

            // In replay _rearviewPivots is never assigned, so only live-mode pivots are torn down
            // here.
            if (_rearviewPivots != null)
            {
                // The pivots are detached from the vehicle, and each mirror's render texture is
                // released before destruction, because destroying a GameObject does not destroy
                // RenderTexture assets it references.
                _rearviewPivots.transform.SetParent(null);
                RearviewDescriptor[] rearviews = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
                foreach (var rearview in rearviews)
                {
                    if (rearview.targetRenderTexture != null)
                        rearview.targetRenderTexture.Release();
                    rearview.targetRenderTexture = null;
                }

                UnityEngine.Object.Destroy(_rearviewPivots);
            }

            _rearviewPivots = null;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Keys are renderer names; when two renderers share a name, the first one is kept.
        /// </summary>
        private void LoadSelectionRearviews()
        {
            var selectionRearviewsDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>().selectionRearviews;
            foreach (var selectionRearview in selectionRearviewsDescriptor)
            {
                if (!_selectionRearviewsDictionary.ContainsKey(selectionRearview.name))
                {
                    _selectionRearviewsDictionary.Add(selectionRearview.name, selectionRearview);
                }
            }
        }

        private void LoadRearviewsObjects()
        {
            _rearviewsDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>().rearviewsObjects;
            LoadRearviews();
        }

        private void LoadRearviewsObjectsReplay()
        {

            _rearviewsDescriptor = UnityEngine.Object.FindObjectOfType<SelectionRearviewsDescriptor>().rearviewsObjects;
            LoadRearviews();
        }

        /// <summary>
        /// The loop walks each renderer's shared materials and keeps only those using the
        /// DefaultUnlit custom shader. A name containing Left is checked first, so a name
        /// containing both Left and Right counts as left, and names with neither are skipped. Null
        /// material slots are logged and skipped.
        /// </summary>
        private void LoadRearviews()
        {
            foreach (var rearviewGameObject in _rearviewsDescriptor)
            {
                if (rearviewGameObject.name.Contains(leftCons))
                {

                    var skinnedMeshRenderers = rearviewGameObject.sharedMaterials;
                    foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
                    {
                        if (skinnedMeshRenderer.IsNull())
                        {
                            Debug.LogError("Hay materiales nulos en " + rearviewGameObject.name);
                        }
                        else if (skinnedMeshRenderer.shader.name == shaderUnlit)
                        {
                            _leftMaterialRearview.Add(skinnedMeshRenderer);
                        }
                    }
                    
                }
                else if (rearviewGameObject.name.Contains(rightCons))
                {
                    var skinnedMeshRenderers = rearviewGameObject.sharedMaterials;
                    foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
                    {
                        if (skinnedMeshRenderer.IsNull())
                        {
                            Debug.LogError("Hay materiales nulos en " + rearviewGameObject.name);
                        }
                        else if (skinnedMeshRenderer.shader.name == shaderUnlit)
                        {
                            _rightMaterialRearview.Add(skinnedMeshRenderer);
                        }
                    }
                }
            }
        }

        private void CreateRearviewPivots()
        {
            // Replay reuses the mirrors already in the scene: it takes the root of whichever
            // RearviewDescriptor FindObjectOfType returns and collects every descriptor beneath
            // it.
            if (simMode.IsReplayMode())
            {
                RearviewDescriptor rearviewDescriptor = UnityEngine.Object.FindObjectOfType<RearviewDescriptor>();
                _initialRearviewsDescriptor = rearviewDescriptor.gameObject.FindRootParent().GetComponentsInChildren<RearviewDescriptor>();
            }
            else
            {
                _rearviewPivots = vehicleFactoryService.MotorVehicleFactory.InstantiateRearviewPivots();
                var handlebarDescriptor = vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();
                // The pivots are parented to the handlebar, with local position and rotation
                // reset, when the model has a HandlebarDescriptor; otherwise they are attached to
                // the vehicle itself.
                if (handlebarDescriptor == null)
                {
                    vehicleService.MainVehicle.AddChild(_rearviewPivots.transform);
                }
                else
                {
                    handlebarDescriptor.handlebar.AddChildAndResetItsLocalPositionAndRotation(_rearviewPivots.transform);
                }

                _initialRearviewsDescriptor = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
            }
        }

        private void LoadConfiguration()
        {
            // The asset is loaded from Resources by name, and the as cast yields null if it is not
            // a RearviewConfiguration.
            _rearviewsConfigurations = Resources.Load<ScriptableObject>("RearviewsConfigurations")
                                  as RearviewConfiguration;
            //AQUI EL ORDENANDO DE LAS POSICIONES
            if (_initialRearviewsDescriptor.Length > _rearviews.Count)
            {
                // The warning fires only when more descriptors were found than registered; fewer
                // is accepted silently.
                Debug.LogWarning(LogTag + " El numero de descriptores de retrovisores en el componenete Rearviews no se corresponde con los retrovisores añadidos a la lista");
            }

            // Sorting fixes the order in which the selection button cycles mirrors; for example,
            // IdOrder 2, 0, 1 becomes 0, 1, 2.
            _rearviews =_rearviews.OrderBy((x) => x.IdOrder).ToList();
            //Procedemos a la configuracion de cada retrovisor, cada camara de los retrovisores
            for (int i = 0; i < _rearviews.Count; i++)
            {
                // Mirrors are configured in sorted order, so _rearviewCameras ends up in IdOrder
                // as well.
                SetConfigurationRearview(_rearviews[i]);
            }
        }
        #endregion

        /// <summary>
        /// Set once the vehicle is ready; Tick ignores input until both this and IsServiceReady are
        /// true.
        /// </summary>
        private bool _hasrearviews = false;
        public void Tick()
        {
            if (!IsServiceReady || !_hasrearviews)
                return;

            // Selecting a mirror disables the Camera input map while the popup is open;
            // CheckToHidePopup turns it back on at timeout.
            if (inputService.GetButtonDown(ButtonName.BUTTON_RIGHT_1))
            {
                OnNextCameraConf();
                inputmapService.SetMapEnabled("Camera", false);
            }

            if(inputService.GetButtonDown(ButtonName.RANDOMIZE_MIRRORS_BUTTON))
            {
                RandomizeMirrorsRegulation();
            }

            if(inputService.GetButtonDown(ButtonName.DBG_MIRRORS_CALIBRATION))
            {
                // Debug output that logs TRUE or FALSE for the current regulation check.
                Debug.Log(CheckMirrorsRegulation().ToString().ToUpper());
            }

            // Both axes reach the selected mirror every frame, and any non-zero input restarts the
            // popup timer, so the popup stays open while the driver keeps adjusting.
            if (currentRearview != null)
            {
                RearviewCameras rearviewCameras = currentRearview.RearviewCamera;
                float inputEyes = 0;
                float inputHead = 0;


                inputHead = inputService.GetAxis(ButtonName.AXIS_CAMERA_2);
                inputEyes = inputService.GetAxis(ButtonName.AXIS_CAMERA_1);
                rearviewCameras.SetInput(inputEyes, inputHead);
                if (inputEyes != 0 || inputHead != 0)
                {
                    _popupStartTime = Time.time;
                }
            }

            if (_checkForTimeout)
            {
                CheckToHidePopup();
            }


        }

        #region Events
        private void OnNextCameraConf()
        {
            if (_rearviews.Count == 0)
                return;
            // The index wraps around: with 3 mirrors it goes from -1 to 0, then 1, 2 and back to
            // 0. It survives a popup timeout, so the next press moves on to the following mirror.
            currentRearviewIndex = (currentRearviewIndex + 1) % _rearviews.Count;

            // The previous mirror camera is deactivated and its highlight hidden before the new
            // one is shown.
            if (currentRearview.IsNotNull())
            {
                currentRearview.RearviewCamera.DeActivate();
            }

            if (currentSeletionRearview.IsNotNull())
            {
                currentSeletionRearview.gameObject.SetActive(false);
            }

            currentRearview = _rearviews[currentRearviewIndex];
            if (currentRearview.IsNotNull())
            {
                _popupStartTime = Time.time;
                _checkForTimeout = true;
                currentRearview.RearviewCamera.Activate();
                // When no highlight named Selection_ plus the mirror name exists, TryGetValue
                // leaves currentSeletionRearview null.
                if (_selectionRearviewsDictionary.TryGetValue("Selection_" + currentRearview.name, out currentSeletionRearview))
                {
                    currentSeletionRearview.gameObject.SetActive(true);
                }
            }

            // A new PopUpData is created on each press, and autoClose is off because
            // CheckToHidePopup closes the popup after the timeout.
            PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();

            popupData.message = currentRearview.DescriptionKey;
            popupData.autoClose = false;
            popupData.hideScreenOnShow = false;

            _guiService.ShowPopup(popupData, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
        }

        private void CheckToHidePopup()
        {
            // For example, with a timeout of 5 and the last input at Time.time 12, the popup
            // closes on the first tick at or after 17, the Camera map is re-enabled and the
            // selection is cleared.
            if (Time.time - _popupStartTime >= rearviewConfigurationPopupTimeout)
            {
                _guiService.CloseLastPopup();
                inputmapService.SetMapEnabled("Camera", true);
                currentRearview = null;
                _checkForTimeout = false;

                if (currentSeletionRearview.IsNotNull())
                {
                    currentSeletionRearview.gameObject.SetActive(false);
                    currentSeletionRearview = null;
                }
            }
        }

        #endregion
        public void Dispose()
        {

        }

        /// <summary>
        /// Only readiness is cleared, which stops Tick; resources are released in FinalizeInScene.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        #region Retrovisores
        /// <summary>
        /// This is where mirror descriptors are registered; entries added after LoadConfiguration
        /// has run are neither sorted nor configured.
        /// </summary>
        public void AddRearview(RearviewDescriptor rearviewDescriptor)
        {
            try
            {
                _rearviews.Add(rearviewDescriptor);
            }
            catch (Exception)
            {
                OnServiceFailed?.Invoke(this, MODULE.RearviewService, ERROR.ADD_RETROVISOR_IN_LIST, "Add RearviewCamera to list failed");
                Debug.LogError(LogTag + " Add RearviewCamera to list failed");
            }
        }

        private void SetConfigurationRearview(RearviewDescriptor rearviewDescriptor)
        {
            int idConfiguration;

            RearviewConfiguration.Sets configurationCamera = null;
            // The camera is registered in _rearviewCameras before the lookup, so it still gets the
            // Enviro setup even when its configuration is missing.
            var camera = rearviewDescriptor.GetComponentInChildren<Camera>();

            _rearviewCameras.Add(camera);

            // A linear search takes the first set whose ConfigurationId equals the descriptor's
            // IdConfig. HIGH or MID_HIGH priority makes the mirror primary and anything else makes
            // it secondary; a mirror with no matching set joins neither list.
            for (idConfiguration = 0; idConfiguration < _rearviewsConfigurations.SetsRearviews.Count; idConfiguration++)
            {
                if (rearviewDescriptor.IdConfig == _rearviewsConfigurations.SetsRearviews[idConfiguration].ConfigurationId)
                {
                    //Configuracion de los retrovisores
                    configurationCamera = RearviewsConfigurations.SetsRearviews[idConfiguration];

                    if (RearviewsConfigurations.SetsRearviews[idConfiguration].RenderPriority == TellaDor.Services.FrameRateService.Priority.HIGH ||
                        RearviewsConfigurations.SetsRearviews[idConfiguration].RenderPriority ==
                        TellaDor.Services.FrameRateService.Priority.MID_HIGH)
                    {
                        _primaryRearviews.Add(rearviewDescriptor);
                    }
                    else
                    {
                        _secondaryRearviews.Add(rearviewDescriptor);
                    }

                    break;
                }
            }
            try
            {
                // With no match configurationCamera is null, so this first access throws; the
                // catch then reports CONFIG_RETROVISOR_CAMERA_FAILED and the camera keeps its
                // existing settings.
                camera.cullingMask = configurationCamera.CullingMask;
                camera.layerCullDistances = configurationCamera.CullDistances.cullDistances;

                //Configuración de las camaraas del retrovisor
                camera.fieldOfView = configurationCamera.Fov;
                camera.nearClipPlane = configurationCamera.Near;
                camera.farClipPlane = configurationCamera.Far;

                if (rearviewDescriptor.IsCullingRearview)
                {
                    // Mirrors flagged for culling get their own CullingCamera with a fixed
                    // distance list and overrideMode Fixed.
                    var cullingCamera = camera.gameObject.AddComponent<Core.CullingSystem.CullingCamera>();
                    cullingCamera.cullingDistances = new float[] { 15, 30, 50, 100, 150, 200, 300 };
                    cullingCamera.overrideMode = Core.CullingSystem.CullingCamera.OverrideDistance.Fixed;
                }

                rearviewDescriptor.RearviewCamera._isVrAdjustable = rearviewDescriptor.isRearViewVRAdjustable;
            }
            catch (Exception)
            {
                OnServiceFailed?.Invoke(this, MODULE.RearviewService, ERROR.CONFIG_RETROVISOR_CAMERA_FAILED, "Set configuration RearviewCamera failed. Configuration is null");
                Debug.LogWarning(LogTag + " Set configuration RearviewCamera failed. Configuration is null");
            }

        }

        /// <summary>
        /// Only the LW and HD Enviro versions change the cameras; None or any other value leaves
        /// them as they are.
        /// </summary>
        private void ConfigurateEnviro()
        {
            switch (EnviroSkyMgr.instance.currentEnviroSkyVersion)
            {
                case EnviroSkyMgr.EnviroSkyVersion.None:

                    break;
                case EnviroSkyMgr.EnviroSkyVersion.LW:

                    ConfigurateLiteEnviro();

                    break;
                case EnviroSkyMgr.EnviroSkyVersion.HD:

                    ConfigurateHighEnviro();

                    break;
                default:

                    break;
            }
        }

        /// <summary>
        /// For the lightweight sky, each mirror camera gets an EnviroLiteAdditionalCamera without
        /// weather effects and loses Enviro post-processing. It uses simple fog when it has the LW
        /// rendering component.
        /// </summary>
        private static void ConfigurateLiteEnviro()
        {
            foreach (var rearviewCamera in _rearviewCameras)
            {
                var component = rearviewCamera as Component;
                var go = component.gameObject;
                var additionalCamera = go.AddComponent<EnviroLiteAdditionalCamera>();
                additionalCamera.addWeatherEffects = false;

                var enviroSkyRenderingLite = component.GetComponent<EnviroSkyRenderingLW>();
                EnviroPostProcessing enviroPostProcessing = component.GetComponent<EnviroPostProcessing>();
                enviroPostProcessing.enabled = false;

                if (enviroSkyRenderingLite)
                {
                    enviroSkyRenderingLite.enabled = true;
                    enviroSkyRenderingLite.simpleFog = true;
                }
            }
        }

        /// <summary>
        /// The HD path switches sky rendering to custom settings that keep fog but turn off volume
        /// clouds, volume lighting and distance blur.
        /// </summary>
        private static void ConfigurateHighEnviro()
        {
            foreach (var rearviewCamera in _rearviewCameras)
            {
                var component = rearviewCamera as Component;
                var go = component.gameObject;
                var additionalCamera = go.AddComponent<EnviroAdditionalCamera>();
                additionalCamera.addWeatherEffects = false;

                var enviroSkyRendering = component.GetComponent<EnviroSkyRendering>();
                EnviroPostProcessing enviroPostProcessing = component.GetComponent<EnviroPostProcessing>();
                enviroPostProcessing.enabled = false;

                if (enviroSkyRendering)
                {
                    enviroSkyRendering.enabled = true;
                    enviroSkyRendering.useGlobalRenderingSettings = false;
                    enviroSkyRendering.customRenderingSettings.useVolumeClouds = false;
                    enviroSkyRendering.customRenderingSettings.useVolumeLighting = false;
                    enviroSkyRendering.customRenderingSettings.useDistanceBlur = false;
                    enviroSkyRendering.customRenderingSettings.useFog = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Devuelve la configuración de la cámara del retrovisor
        /// </summary>
        /// <returns></returns>
        public RearviewConfiguration GetConfigurations()
        {
            return RearviewsConfigurations;
        }

        /// <summary>
        /// A true state writes 0 to each material's _State and false writes 1; because these are
        /// shared materials, every renderer using them changes. OnLeftSwitched subscribers receive
        /// the same state.
        /// </summary>
        public void SwitchLeftRearviews(bool state)
        {
            foreach (var leftMaterial in _leftMaterialRearview)
            {
                leftMaterial.SetFloat("_State", state ? 0 : 1);
            }

            if (OnLeftSwitched != null)
            {
                OnLeftSwitched(state);
            }
        }

        /// <summary>
        /// Uses the same mapping as the left side, applied to the right-side materials and
        /// OnRightSwitched.
        /// </summary>
        public void SwitchRightRearviews(bool state)
        {
            foreach (var rightMaterial in _rightMaterialRearview)
            {
                rightMaterial.SetFloat("_State", state ? 0 : 1);
            }

            if (OnRightSwitched != null)
            {
                OnRightSwitched(state);
            }
        }

        /// <summary>
        /// Returns the live static list, not a copy.
        /// </summary>
        public List<Camera> GetRearviewCameras()
        {
            return _rearviewCameras;
        }

        /// <summary>
        /// Only primary mirrors are checked, and the check stops at the first one outside the
        /// correct range; with no primary mirrors the result is true.
        /// </summary>
        public bool CheckMirrorsRegulation()
        {
            for (int i = 0; i < _primaryRearviews.Count; i++)
            {
                if (!_primaryRearviews[i].RearviewCamera.CheckSingleMirror(_correctAnglesMinValue, _correctAnglesMaxValue))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Each primary mirror gets both the correct range and the outer cap range; secondary
        /// mirrors are left alone.
        /// </summary>
        public void RandomizeMirrorsRegulation()
        {
            for (int i = 0; i < _primaryRearviews.Count; i++)
            {
                _primaryRearviews[i].RearviewCamera.RandomizeSingleMirror(_correctAnglesMinValue, _correctAnglesMaxValue, _randomCapAnglesMinValue, _randomCapAnglesMaxValue);
            }
        }
    }

}

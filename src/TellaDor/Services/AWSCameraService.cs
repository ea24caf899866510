using TellaDor.Configuration;

using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.ProductService;
using TellaDor.Services.SceneryService;

using TellaDor.Services.VR;
using TellaDor.Vehicles;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Camera service of the simulator. It builds the user's logic camera through the camera
    /// system from the product's camera settings, keeps the pivots of the scene and of the
    /// vehicles (through the <see cref="PivotHandler"/>), and moves the camera between them: the
    /// driving pivot with the driving behaviour and render setting, and the external, traffic,
    /// scene, head-out and passenger pivots with their behaviours and the external render setting.
    /// Every pivot change is announced through OnCameraPivotChanged. It also forwards the
    /// breathalyzer and tiredness levels to the camera and reports when the camera is under a roof.
    /// </summary>
    public class AWSCameraService : MonoService, IAWSCameraService, IDisposable
    {
        const string logTag = "AWSCameraService";

        public override string ServiceName => "TellaDor.Services.AWSCameraService";

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public virtual event CameraPivotChanged OnCameraPivotChanged;
        public virtual event LogicCameraCreated OnCameraCreated;
        public event CeilingChanged OnCeilingChanged;

        #region Dependencies
        protected IProductService _productService;
        protected IVehicleFactoryService _vehicleFactoryService;
        protected IVehicleService _vehicleService;
        protected IConfiguration _configuration;
        protected IAWSCameraSystem _cameraSystem;
        protected PivotHandler _pivotHandler;
        protected IEnvironmentService _environmentService;
        protected LogicCameraSetting[] _drivingCameraSettings;
        protected AbstractCameraBehaviourData[] _cameraBehaviourData;
        protected INetworkMessageService _networkService;
        protected ISceneryService _sceneryService;
        protected IGlobalVRService _globalVrService;
        protected RenderTexture _passengerCameraTexture;
        protected ISpecialScreenService _specialScreenService;
        protected IGlobalCameraService _globalCameraService;

        [InjectOptional] protected IGameObjectCreationService _creationService;
        [InjectOptional] private RaycastUnderRoof _raycastUnderRoof;
        #endregion

        protected CameraScenerySetting CameraSceneryScenerySetting;
        protected LogicCamerasConfigurableSetting LogicCamerasConfigurableSetting;

        protected Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData> behaviourByType = new Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData>();
        protected Dictionary<LOGIC_CAMERAS, LogicCameraSetting> settingsByType = new Dictionary<LOGIC_CAMERAS, LogicCameraSetting>();

        protected LogicCamera mainCamera;
        protected GameObject freeCameraTarget;
        protected PIVOT_TYPE currentPivotType = PIVOT_TYPE.DRIVING;

        protected CamParams _camParams;
        private bool _vehicleReady;
        private bool _underRoof;

        [Inject]
        public void ResolveDependencies(
            IProductService productService,
            [Inject(Optional = true)] IVehicleFactoryService vehicleFactoryService,
            [Inject(Optional = true)] IVehicleService vehicleService,
            IConfiguration configuration,
            IAWSCameraSystem cameraSystem,
            PivotHandler pivotHandler,
            [Inject(Optional = true)] IEnvironmentService environmentService,
            LogicCameraSetting[] drivingCameraSettings,
            AbstractCameraBehaviourData[] cameraBehaviourData,
            [Inject(Optional = true)] INetworkMessageService networkService,
            [Inject(Optional = true)] ISceneryService sceneryService,
            [Inject(Optional = true)] IGlobalVRService globalVrService,
            [Inject(Id = "passengerCamera", Optional = true)] RenderTexture passengerCamera,
            [Inject(Optional = true)] ISpecialScreenService specialScreenService,
            [Inject(Optional = true)] IGlobalCameraService globalCameraService)
        {
            // Only keeps the references: a subclass with more dependencies calls this again.
            _productService = productService;
            _vehicleFactoryService = vehicleFactoryService;
            _vehicleService = vehicleService;
            _configuration = configuration;
            _cameraSystem = cameraSystem;
            _pivotHandler = pivotHandler;
            _environmentService = environmentService;
            _drivingCameraSettings = drivingCameraSettings ?? new LogicCameraSetting[0];
            _cameraBehaviourData = cameraBehaviourData ?? new AbstractCameraBehaviourData[0];
            _networkService = networkService;
            _sceneryService = sceneryService;
            _globalVrService = globalVrService;
            _passengerCameraTexture = passengerCamera;
            _specialScreenService = specialScreenService;
            _globalCameraService = globalCameraService;
        }

        #region Properties
        public Transform MainCamera => mainCamera != null ? mainCamera.transform : null;
        public ILogicCamera MainLogicCamera => mainCamera;
        public GameObject CurrentPivot { get; protected set; }
        #endregion

        #region Scene lifecycle
        public virtual void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, $"Service {ServiceName} has been instanced twice");
                return;
            }

            CameraSceneryScenerySetting = _configuration.GetSetting<CameraScenerySetting>();
            LogicCamerasConfigurableSetting = _configuration.GetSetting<LogicCamerasConfigurableSetting>();
            _camParams = new CamParams(exerciseConfiguration);

            InitializeSettingsAndBehaviours();
            ApplyConfigurableSettings();

            RegisterScenePivots();
            if (_creationService != null)
                _creationService.OnGameObjectCreation += HandleOnGameObjectCreation;

            _vehicleReady = _vehicleService == null;
            if (_vehicleService != null)
                _vehicleService.SubscribeVehicleReady(HandleOnVehicleReady);

            StartCoroutine(WaitForDrivingPivot());
        }

        public virtual void FinalizeInScene()
        {
            StopAllCoroutines();
            if (_creationService != null)
                _creationService.OnGameObjectCreation -= HandleOnGameObjectCreation;
            if (_raycastUnderRoof != null)
            {
                _raycastUnderRoof.OnUnderRoof -= HandleOnUnderRoof;
                _raycastUnderRoof.Stop();
            }
            DestroyCameras();
            CurrentPivot = null;
            IsServiceReady = false;
        }

        public virtual void OnExerciseEndInScene()
        {
        }

        public virtual void Dispose()
        {
            if (_creationService != null)
                _creationService.OnGameObjectCreation -= HandleOnGameObjectCreation;
        }

        /// <summary>
        /// The driving camera needs the vehicle's driving pivot: waits for the vehicle, then builds
        /// the camera and reports the service ready.
        /// </summary>
        private IEnumerator WaitForDrivingPivot()
        {
            while (!_vehicleReady || _pivotHandler.GetPivotsByType(PIVOT_SOURCE.LOCAL, PIVOT_TYPE.DRIVING) == null)
            {
                yield return new WaitForSeconds(0.5f);
            }
            CreateDrivingCamera();
            StartCeilingCheck();
            OnCameraCreated?.Invoke();

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
        #endregion

        #region Settings
        /// <summary>
        /// Builds the behaviour and render setting tables from the injected arrays.
        /// </summary>
        protected virtual void InitializeSettingsAndBehaviours()
        {
            behaviourByType = new Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData>(_cameraBehaviourData.Length);
            foreach (var data in _cameraBehaviourData)
            {
                if (data != null)
                    behaviourByType[data.Behaviour] = data;
            }

            settingsByType = new Dictionary<LOGIC_CAMERAS, LogicCameraSetting>(_drivingCameraSettings.Length);
            foreach (var setting in _drivingCameraSettings)
            {
                if (setting != null)
                    settingsByType[setting.CameraType] = setting;
            }
        }

        /// <summary>
        /// The product's configurable camera settings replace the injected ones they name.
        /// </summary>
        protected virtual void ApplyConfigurableSettings()
        {
            if (LogicCamerasConfigurableSetting == null)
                return;
            if (LogicCamerasConfigurableSetting.SimulationCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.MAIN] = LogicCamerasConfigurableSetting.SimulationCameraSetting;
            if (LogicCamerasConfigurableSetting.SimulationExternalCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.EXTERNAL] = LogicCamerasConfigurableSetting.SimulationExternalCameraSetting;
            if (LogicCamerasConfigurableSetting.VRCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.VR] = LogicCamerasConfigurableSetting.VRCameraSetting;
        }

        /// <summary>
        /// The render setting of the driving camera: the VR one on a VR station, else the main one.
        /// </summary>
        protected LogicCameraSetting DrivingSetting()
        {
            if (_globalVrService != null && _globalVrService.IsVR() && settingsByType.TryGetValue(LOGIC_CAMERAS.VR, out var vr))
                return vr;
            settingsByType.TryGetValue(LOGIC_CAMERAS.MAIN, out var main);
            return main;
        }

        /// <summary>
        /// The render setting of the external cameras, or the driving one when there is none.
        /// </summary>
        protected LogicCameraSetting ExternalSetting()
        {
            return settingsByType.TryGetValue(LOGIC_CAMERAS.EXTERNAL, out var external) ? external : DrivingSetting();
        }

        /// <summary>
        /// The behaviour each kind of pivot is viewed with.
        /// </summary>
        protected virtual CAMERA_BEHAVIOUR BehaviourFor(PIVOT_TYPE type)
        {
            switch (type)
            {
                case PIVOT_TYPE.DRIVING:
                    return behaviourByType.ContainsKey(CAMERA_BEHAVIOUR.SIM_DRIVER) ? CAMERA_BEHAVIOUR.SIM_DRIVER : CAMERA_BEHAVIOUR.PARENT;
                case PIVOT_TYPE.EXTERNAL:
                    return behaviourByType.ContainsKey(CAMERA_BEHAVIOUR.ORBITAL) ? CAMERA_BEHAVIOUR.ORBITAL : behaviourByType.ContainsKey(CAMERA_BEHAVIOUR.PARENT_FOLLOW) ? CAMERA_BEHAVIOUR.PARENT_FOLLOW : CAMERA_BEHAVIOUR.SMOOTH_FOLLOW;
                case PIVOT_TYPE.TRAFFIC:
                    return CAMERA_BEHAVIOUR.SMOOTH_FOLLOW;
                case PIVOT_TYPE.HEAD_OUT:
                    return behaviourByType.ContainsKey(CAMERA_BEHAVIOUR.HEAD_OUT) ? CAMERA_BEHAVIOUR.HEAD_OUT : CAMERA_BEHAVIOUR.PARENT;
                default:
                    return CAMERA_BEHAVIOUR.PARENT;
            }
        }
        #endregion

        #region Pivots
        private void HandleOnVehicleReady()
        {
            if (_vehicleService.MainVehicle != null && _vehicleService.MainVehicle.Model3D != null)
            {
                AddExternalPivots(_vehicleService.MainVehicle.Model3D.transform);
                AddPivots(_vehicleService.MainVehicle.Model3D.transform.gameObject);
            }
            _vehicleReady = true;
        }

        /// <summary>
        /// The user vehicle's external camera pivots (its factory's piece, when it has one), put on its model.
        /// </summary>
        private void AddExternalPivots(Transform model)
        {
            GameObject pivots = _vehicleFactoryService?.UserVehicleFactory?.IntantiateExternalCameraPivots();
            if (pivots != null)
                model.AddChildAndResetItsLocalPositionAndRotation(pivots.transform);
        }

        protected void HandleOnGameObjectCreation(GameObject obj)
        {
            AddPivots(obj);
        }

        /// <summary>
        /// Registers the pivots already in the scene (scenery and traffic cameras).
        /// </summary>
        protected void RegisterScenePivots()
        {
            foreach (Pivot pivot in FindObjectsOfType<Pivot>())
                _pivotHandler.AddPivot(pivot, false);
        }

        /// <summary>
        /// Registers every pivot of an object and its children.
        /// </summary>
        protected void AddPivots(GameObject obj, bool isRemote = false)
        {
            if (obj == null)
                return;
            foreach (Pivot pivot in obj.GetComponentsInChildren<Pivot>(true))
                _pivotHandler.AddPivot(pivot, isRemote);
        }

        /// <summary>
        /// The next local pivot of the type, cycling; null when there is none.
        /// </summary>
        public Pivot NextPivot(PIVOT_TYPE pType)
        {
            return NextPivot(PIVOT_SOURCE.LOCAL, pType, APPLY_ON_CAMERA.PI_CAMERA);
        }

        protected Pivot NextPivot(PIVOT_SOURCE source, PIVOT_TYPE pType, APPLY_ON_CAMERA applyOn)
        {
            if (_pivotHandler.GetPivotsByType(source, pType) == null)
                return null;
            _pivotHandler.NextPivot(source, pType, applyOn, out List<Pivot> pivots);
            return applyOn == APPLY_ON_CAMERA.PO_CAMERA ? pivots[(int)APPLY_ON_CAMERA.PO_CAMERA] : pivots[(int)APPLY_ON_CAMERA.PI_CAMERA];
        }
        #endregion

        #region Cameras
        public virtual void CreateDrivingCamera()
        {
            mainCamera = (LogicCamera)_cameraSystem.CreateCamera(DrivingSetting(), _camParams);
            Pivot pivot = NextPivot(PIVOT_TYPE.DRIVING);
            if (pivot != null)
                ChangeBehaviour(mainCamera, BehaviourFor(PIVOT_TYPE.DRIVING), pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);
            mainCamera.EnableInstancedCameras(true);
        }

        /// <summary>
        /// A driving camera from the given setting and parameters, with no pivot behaviour.
        /// </summary>
        public void CreateDrivingCamera(LogicCameraSetting setting, CamParams camParams)
        {
            mainCamera = (LogicCamera)_cameraSystem.CreateCamera(setting, camParams);
        }

        public void SetDrivingCamera()
        {
            SetCamera(PIVOT_TYPE.DRIVING);
        }

        public void SetCamera(PIVOT_TYPE pivotType)
        {
            SetCamera(pivotType, -1);
        }

        /// <summary>
        /// Moves the camera to a pivot of the type: the one at the position, or the next one when
        /// the position is negative or out of range. Does nothing when the type has no pivots.
        /// </summary>
        public void SetCamera(PIVOT_TYPE pivotType, int position)
        {
            if (mainCamera == null)
                return;
            Pivot pivot = position >= 0 ? _pivotHandler.GetPivotInPosition(position, PIVOT_SOURCE.LOCAL, pivotType) : null;
            if (pivot == null)
                pivot = NextPivot(pivotType);
            if (pivot == null)
            {
                Debug.LogWarning($"{logTag} No pivot of type {pivotType}");
                return;
            }

            LogicCameraSetting setting = pivotType == PIVOT_TYPE.DRIVING ? DrivingSetting() : ExternalSetting();
            if (setting != null && setting != mainCamera.Setting)
                _cameraSystem.ChangeRenderMode(mainCamera, setting);

            CAMERA_BEHAVIOUR behaviour = BehaviourFor(pivotType);
            GameObject target = pivotType == PIVOT_TYPE.DRIVING || pivotType == PIVOT_TYPE.PASSENGER ? pivot.gameObject : TargetOf(pivot);
            ChangeBehaviour(mainCamera, behaviour, target, pivot, pivotType);
        }

        public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
        {
            ChangeBehaviour(mainCamera, behaviour, target, pivot, currentPivotType);
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot)
        {
            if (mainCamera == null || behaviourData == null)
                return;
            ICameraBehaviourData data = behaviourData.Copy();
            data.Target = target;
            data.Pivot = pivot;
            ApplyBehaviour(mainCamera, data, pivot, data.PivotType);
        }

        /// <summary>
        /// Puts the camera on the pivot with the behaviour (its data taken from the behaviour table)
        /// following the target.
        /// </summary>
        protected void ChangeBehaviour(ILogicCamera camera, CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot, PIVOT_TYPE type)
        {
            if (camera == null)
                return;
            if (!behaviourByType.TryGetValue(behaviour, out AbstractCameraBehaviourData template))
            {
                Debug.LogError($"{logTag} No behaviour data for {behaviour}");
                return;
            }
            ICameraBehaviourData data = template.Copy();
            data.Target = target;
            data.Pivot = pivot;
            data.PivotType = type;
            ApplyBehaviour(camera, data, pivot, type);
        }

        private void ApplyBehaviour(ILogicCamera camera, ICameraBehaviourData data, Pivot pivot, PIVOT_TYPE type)
        {
            if (pivot != null && pivot.GetPivotTypeInfo(type) != null)
                _cameraSystem.ChangePivot(camera, pivot, type);
            _cameraSystem.ChangeBehaviour(camera, data);

            if (ReferenceEquals(camera, mainCamera))
            {
                CurrentPivot = pivot != null ? pivot.gameObject : null;
                currentPivotType = type;
                if (_raycastUnderRoof != null)
                    _raycastUnderRoof.CasterTransform = camera.CameraGameObject.transform;
            }
            RaiseCameraPivotChanged(camera, pivot, type);
        }

        protected void RaiseCameraPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            OnCameraPivotChanged?.Invoke(camera, pivot, type);
        }

        /// <summary>
        /// What an external camera looks at: the vehicle that holds the pivot, the body that moves it (a vehicle's root
        /// stays where it was spawned while its physics moves), or the pivot's root when no body holds it.
        /// </summary>
        protected static GameObject TargetOf(Pivot pivot)
        {
            Rigidbody body = pivot.GetComponentInParent<Rigidbody>();
            return body != null ? body.gameObject : pivot.transform.root.gameObject;
        }

        public virtual void EnableCameras(bool enable)
        {
            if (mainCamera != null)
                mainCamera.EnableInstancedCameras(enable);
        }

        /// <summary>
        /// Turns the passenger view on or off; it renders into the passenger texture.
        /// </summary>
        public void EnablePassengerCamera(bool enable)
        {
            if (mainCamera == null)
                return;
            foreach (Camera camera in mainCamera.PassengerCameras)
            {
                if (_passengerCameraTexture != null)
                    camera.targetTexture = _passengerCameraTexture;
                camera.enabled = enable;
            }
        }

        /// <summary>
        /// Turns on or off the cameras of the logic cameras that sit on the named layer.
        /// </summary>
        public virtual void EnableCamerasWithLayer(bool enable, string layer)
        {
            EnableCamerasWithLayer(mainCamera, enable, layer);
        }

        protected static void EnableCamerasWithLayer(ILogicCamera logicCamera, bool enable, string layer)
        {
            if (logicCamera == null)
                return;
            int layerIndex = LayerMask.NameToLayer(layer);
            foreach (Camera camera in logicCamera.CameraGameObject.GetComponentsInChildren<Camera>(true))
            {
                if (camera.gameObject.layer == layerIndex)
                    camera.enabled = enable;
            }
        }

        /// <summary>
        /// Shows or hides the camera configurator of this service, when its prefab has one.
        /// </summary>
        public void RequestConfiguration()
        {
            var configurator = GetComponent<AWSCameraConfigurator>();
            if (configurator == null)
                return;
            Canvas canvas = configurator.GetComponentInChildren<Canvas>(true);
            GameObject panel = canvas != null ? canvas.gameObject : configurator.gameObject;
            if (panel == gameObject)
                configurator.enabled = !configurator.enabled;
            else
                panel.SetActive(!panel.activeSelf);
        }

        protected virtual void DestroyCameras()
        {
            if (mainCamera != null)
                Destroy(mainCamera.gameObject);
            mainCamera = null;
        }
        #endregion

        #region Driver condition
        public virtual void OnBreathalyerLevel(BreathalyzerLevel level)
        {
            if (mainCamera != null)
                mainCamera.ApplyBreathalyerLevel(level);
        }

        public virtual void OnTirednessLevel(TirednessLevel level)
        {
            if (mainCamera != null)
                mainCamera.ApplyTirednessLevel(level);
        }

        public virtual void OnNextBreathalyerLevel(bool nextLevel)
        {
            if (mainCamera != null)
                mainCamera.ApplyNextBreathalyerLevel(nextLevel);
        }

        public virtual void OnNextTirednessLevel(bool nextLevel)
        {
            if (mainCamera != null)
                mainCamera.ApplyNextTirednessLevel(nextLevel);
        }
        #endregion

        #region Ceiling
        protected void StartCeilingCheck()
        {
            if (mainCamera == null)
                return;
            if (_raycastUnderRoof == null)
                _raycastUnderRoof = new RaycastUnderRoof();
            _raycastUnderRoof.CasterTransform = mainCamera.transform;
            if (_raycastUnderRoof.RaycastIntervalInSeconds <= 0f)
                _raycastUnderRoof.RaycastIntervalInSeconds = 0.5f;
            _raycastUnderRoof.OnUnderRoof += HandleOnUnderRoof;
            StartCoroutine(_raycastUnderRoof.RayCastForCeiling());
        }

        private void HandleOnUnderRoof(bool underRoof)
        {
            if (underRoof == _underRoof)
                return;
            _underRoof = underRoof;
            OnCeilingChanged?.Invoke(underRoof);
        }
        #endregion
    }
}

/*
 * Builds the PI and PO driving cameras for scene replay once replay content is available.
 * Dependency injection wires in the services, subscribes to replay object spawns and to the replay
 * service's ready event, and each event sets one of two flags. InitializeInScene builds the
 * settings and behaviour lookups, lets configured replay settings override them, and starts a
 * coroutine that polls every half second. When either flag is set, the coroutine creates both
 * cameras on a shared driving pivot and raises the created and ready events. ResolveDependencies
 * must run before InitializeInScene, because initialization reads the injected arrays and
 * configuration.
 */
using TellaDor.Configuration;

using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.ProductService;
using TellaDor.Services.SceneryService;

using TellaDor.Services.VR;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    public class AWSReplayCameraService : AWSPIPOCameraService
    {
        public override string ServiceName => "TellaDor.Services.AWSReplayCameraService";

        const string logTag = "AWSReplayCameraService";

        /// <summary>
        /// Handlers are attached to and removed from the base class event, so they receive the
        /// pivot changes the base class raises.
        /// </summary>
        public override event CameraPivotChanged OnCameraPivotChanged
        {
            add
            {
                base.OnCameraPivotChanged += value;
            }
            remove
            {
                base.OnCameraPivotChanged -= value;
            }
        }

        public override event LogicCameraCreated OnCameraCreated;
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Raises replay spawn notifications, which set descriptorReady or register vehicle pivots.
        /// </summary>
        IGameObjectCreationService _gameObjectCreationService;
        ISceneReplayService replayService;
        /// <summary>
        /// Set when a spawned replay object carries a CameraPivotDescritor component.
        /// </summary>
        bool descriptorReady;
        /// <summary>
        /// Set once, by HandleOnServiceReady, when the replay service reports ready.
        /// </summary>
        bool replayReady;
        /// <summary>
        /// Built from the exercise configuration in InitializeInScene and passed to both
        /// CreateCamera calls.
        /// </summary>
        CamParams camParams;

        /// <summary>
        /// Optional parameters can arrive as null. Only debugpibuttons is checked here; the two
        /// vehicle services are passed to the base class unchanged.
        /// </summary>
        [Inject]
        public void ResolveDependencies(
            IProductService productService,
            [Inject(Optional = true)] IVehicleFactoryService vehicleFactoryService,
            [Inject(Optional = true)]IVehicleService vehicleService,
            IConfiguration configuration,
            IAWSCameraSystem cameraSystem,
            PivotHandler pivotHandler,
            IEnvironmentService environmentService,
            LogicCameraSetting[] drivingCameraSettings,
            AbstractCameraBehaviourData[] cameraBehaviourData,
            INetworkMessageService networkService,
            [Inject(Optional = true)] DebugPIButtons debugpibuttons,
            IGameObjectCreationService gameObjectCreationService,
            ISceneReplayService sceneReplayService,
            ISceneryService sceneryService,
            IGlobalVRService globalVrService,
            [Inject(Optional = true)] RenderTexture passengerCamera,
            [Inject(Optional = true)] ISpecialScreenService specialScreenService,
            [Inject] IGlobalCameraService globalCameraService)
        {
            base.ResolveDependencies(
                productService,
                vehicleFactoryService,
                vehicleService,
                configuration,
                cameraSystem,
                pivotHandler,
                environmentService,
                drivingCameraSettings,
                cameraBehaviourData,
                networkService,
                sceneryService,
                globalVrService,
                passengerCamera,
                specialScreenService,
                globalCameraService);

            if (debugpibuttons != null)
                debugpibuttons.POCameraService = this;

            _gameObjectCreationService = gameObjectCreationService;
            // Subscribing during injection means objects spawned by the replay before
            // InitializeInScene still set descriptorReady or add pivots.
            _gameObjectCreationService.OnReplayGameObjectSpawn += HandleOnReplayGameObjectGameObjectCreation;
            replayService = sceneReplayService;

            sceneReplayService.OnServiceReady += HandleOnServiceReady;
        }

        void HandleOnServiceReady(IService service)
        {
            // Unsubscribing makes this a one-shot handler, so later ready events from the same
            // service do nothing.
            service.OnServiceReady -= HandleOnServiceReady;

            replayReady = true;
        }

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A duplicate instance reports failure and returns before the coroutine starts, so
            // this instance never raises OnServiceReady.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(
                    this, 
                    19,
                    1, 
                    $"Service {ServiceName} has been instanced twice");
                return;
            }

            CameraSceneryScenerySetting = _configuration.GetSetting<CameraScenerySetting>();
            LogicCamerasConfigurableSetting = _configuration.GetSetting<LogicCamerasConfigurableSetting>();
            camParams = new CamParams(exerciseConfiguration);

            // This must come before the overrides below, because it replaces settingsByType with a
            // new dictionary that would discard them.
            InitializeSettingsAndBehaviours();

            // Each non-null configured setting replaces the injected setting under the same camera
            // type.
            if (LogicCamerasConfigurableSetting.PICameraSetting != null)
                settingsByType[LOGIC_CAMERAS.PI_EXTERNAL] = LogicCamerasConfigurableSetting.PICameraSetting;

            if (LogicCamerasConfigurableSetting.POCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.PO_EXTERNAL] = LogicCamerasConfigurableSetting.POCameraSetting;

            if (LogicCamerasConfigurableSetting.PIReplayDrivingCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.PI_DRIVING_REPLAY] = LogicCamerasConfigurableSetting.PIReplayDrivingCameraSetting;

            if (LogicCamerasConfigurableSetting.POReplayDrivingCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.PO_DRIVING_REPLAY] = LogicCamerasConfigurableSetting.POReplayDrivingCameraSetting;

            CloneView = true;

            StartCoroutine(WaitForCamera());
        }

        protected override void InitializeSettingsAndBehaviours()
        {
            //Create a dictionary of behaviour data for the camera system service
            behaviourByType = new Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData>(_cameraBehaviourData.Length);
            // If several entries share a Behaviour value, the last one in the array wins.
            for (int i = 0; i < _cameraBehaviourData.Length; i++)
            {
                var data = _cameraBehaviourData[i];
                behaviourByType[data.Behaviour] = data;
            }

            //Create a dictionary of setting for the camera system service
            settingsByType = new Dictionary<LOGIC_CAMERAS, LogicCameraSetting>(_drivingCameraSettings.Length);
            for (int i = 0; i < _drivingCameraSettings.Length; i++)
            {
                var setting = _drivingCameraSettings[i];
                settingsByType[setting.CameraType] = setting;
            }
        }

        IEnumerator WaitForCamera()
        {
            // Waiting continues only while both flags are false. For example, replayReady true
            // with descriptorReady false ends the wait.
            while (!descriptorReady && !replayReady)
            {
                yield return new WaitForSeconds(0.5f);
            }
            CreateDrivingCamera();
            OnCameraCreated?.Invoke();

            // Readiness is flagged only after the cameras exist, so ready listeners can use them.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public override void CreateDrivingCamera()
        {
            // The dictionary indexer throws KeyNotFoundException if no PI_DRIVING_REPLAY setting
            // came from either the injected array or the configuration. The same applies to PO
            // below.
            mainCamera = (LogicCamera)_cameraSystem.CreateCamera(settingsByType[LOGIC_CAMERAS.PI_DRIVING_REPLAY], camParams);
            poCamera = (LogicCamera)_cameraSystem.CreateCamera(settingsByType[LOGIC_CAMERAS.PO_DRIVING_REPLAY], camParams);

            // One pivot is fetched and shared, so both cameras are parented to the same driving
            // pivot.
            Pivot pivot = NextPivot(PIVOT_TYPE.DRIVING);

            ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);
            ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);

            mainCamera.EnableInstancedCameras(true);
            poCamera.EnableInstancedCameras(true);
        }

        private void HandleOnReplayGameObjectGameObjectCreation(GameObject obj)
        {
            // GetComponent checks only the spawned object itself, not its children.
            CameraPivotDescritor temporaryPivot = obj.GetComponent<CameraPivotDescritor>();

            if (temporaryPivot != null)
            {
                descriptorReady = true;
                // The descriptor's object becomes the free camera's target.
                freeCameraTarget = temporaryPivot.gameObject;
            }
            else
            {

                //If there's more than one pivot then it's probably a vehicle object
                Pivot[] pivots = obj.GetComponentsInChildren<Pivot>();
                // GetComponentsInChildren also counts the object's own Pivot. Objects with zero or
                // one pivot are ignored.
                if (pivots != null && pivots.Length > 1)
                    AddPivots(obj);
            }
        }

        public override void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            // The pivot is fetched once and reused for whichever cameras the flags select.
            Pivot pivot = NextPivot(PIVOT_TYPE.DRIVING);
            SetDrivingCameraRenderMode(applyOnCamera);

            // The PI and PO flags are tested independently, so one call can update both cameras.
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
                ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);

            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
                ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);
        }
    }
}

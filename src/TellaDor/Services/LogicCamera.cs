/*
 * Builds and manages the camera rig that follows a vehicle: on injection it instantiates one child
 * object per configured layer, fills it with cameras cloned from environment, global or passenger
 * templates, and records them by layer type in a dictionary. The cameras are then laid out either
 * from per-vehicle camera data or from a field of view split evenly across screens, and screen
 * overrides for position, rotation, FOV and frustum are applied last. Behaviour changes go through
 * a PlayMaker state machine by setting its variables and sending an event named after the
 * behaviour. Driver-condition effects are relayed to a UserBehavior component on each environment
 * camera, which steps clamped enum levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Holds the per-layer camera lists and the PlayMaker FSM that drives camera behaviour. The
    /// injected Init method must run once before the layer accessors or render-mode changes are
    /// used, because it is what creates the dictionary keys and the camera objects.
    /// </summary>
    public class LogicCamera : MonoBehaviour, ILogicCamera, IVRLogicCameraExtension
    {
		public CameraVehicleData[] configs;
        public ICameraPerceptionController PerceptionController { get; private set; }
        
        public Collider CameraCollider { get; private set; }
        
        private const string ENABLE_BEHAVIOURS = "EnableBehaviours";
        
        /// <summary>
        /// Maps each layer type to its cameras in creation order. The keys are added by
        /// InstanceCameras. The accessors below and EnableCameras index it directly, so they throw
        /// KeyNotFoundException if they run before that.
        /// </summary>
        private Dictionary<LOGIC_CAMERA_LAYER_TYPE, List<Camera>> cameraDictionary = new Dictionary<LOGIC_CAMERA_LAYER_TYPE, List<Camera>>(4);
        
        /// <summary>
        /// Every camera object created by CreateLayer, across all layers. It is created lazily, so
        /// it is never null on read even after DestroyLogicCamera sets it to null.
        /// </summary>
        private List<GameObject> InstancedCameras
        {
            get { return _instancedCameras ?? (_instancedCameras = new List<GameObject>()); }
            set { _instancedCameras = value; }
        }
        
        /// <summary>
        /// Environment cameras not on the central screen. They wait here until the environment
        /// service is ready, and then InitializeEnviroCameras gives each one an additional sky
        /// camera component.
        /// </summary>
        private List<GameObject> _enviroAdditionalCameras = new List<GameObject>();
        private const string LogTag = "LogicCamera";

        public GameObject CameraGameObject { get { return gameObject; } }
        
        public LogicCameraSetting Setting
        {
            get { return _setting; }
        }

        /// <summary>
        /// Each call copies the layer's list into a new array, so callers can't change the
        /// dictionary through it.
        /// </summary>
        public Camera[] EnvironmentCameras
        {
            get
            {
                return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT].ToArray();
            }
        }
        public Camera[] GlobalCameras
        {
            get
            {
                return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL].ToArray();
            }
        }
        public Camera[] PassengerCameras
        {
            get
            {
                return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER].ToArray();
            }
        }

        public ICameraBehaviourData CurrentBehaviour { get; private set; }
        
	    /// <summary>
	    /// Reads and writes the FSM bool named "EnableInputs", looking it up by name on every
	    /// access.
	    /// </summary>
	    public bool EnableFreeCameraInputEvents
	    {
		    get { return _FSM.FsmVariables.GetFsmBool("EnableInputs").Value; }
		    set { _FSM.FsmVariables.GetFsmBool("EnableInputs").Value = value; }
	    }

	    public bool EnableBehaviourUpdates
	    {
		    get { return _FSM.FsmVariables.GetFsmBool(ENABLE_BEHAVIOURS).Value; }
		    set { _FSM.FsmVariables.GetFsmBool(ENABLE_BEHAVIOURS).Value = value; }
	    }

	    /// <summary>
	    /// Lazily finds the child named "Cameras". Each layer object is parented here, and
	    /// ConfigureCameras relies on its child order matching the setting's layer order.
	    /// </summary>
	    private Transform CamerasRoot
        {
            get { return _camerasRoot ?? (_camerasRoot = TransformUtils.FindChildByName(transform, "Cameras")); }
            set { _camerasRoot = value; }
        }
        
        private GameObject CanvasRoot
        {
            get { return _canvasRoot ?? (_canvasRoot = TransformUtils.FindChildByName(transform, "Canvas").gameObject); }
            set { _canvasRoot = value; }
        }
        
        /// <summary>
        /// Caches the FSM and the three FSM variables that ChangeBehaviour writes. It also
        /// initialises the perception controller found on this object.
        /// </summary>
        private void Awake()
        {
            _FSM = GetComponent<PlayMakerFSM>();
            // Lets the state machine also run its actions in LateUpdate.
            _FSM.Fsm.HandleLateUpdate = true;
            
            _targetVar = _FSM.FsmVariables.GetFsmGameObject("BehaviourTarget");
            _pivotVar = _FSM.FsmVariables.GetFsmGameObject("BehaviourPivot");
            _behaviourDataVar = _FSM.FsmVariables.GetFsmObject("BehaviourData");
            
            _camerasRoot = TransformUtils.FindChildByName(transform, "Cameras");
            _canvasRoot = TransformUtils.FindChildByName(transform, "Canvas").gameObject;

			PerceptionController = GetComponent<global::Perception.CameraPerceptionController>();
            PerceptionController.Init();
            CameraCollider = GetComponent<Collider>();
			_userBehavior = base.GetComponent<UserBehavior>();
        }
        
        /// <summary>
        /// Zenject entry point. It stores the services and templates, builds all cameras from the
        /// setting, lays them out and applies screen overrides. UserBehavior components are kept
        /// only when the camera parameters enable them and the installation is not in instructor
        /// mode; otherwise they are removed. The setting is optional for injection, but it is
        /// dereferenced here, so a null setting fails.
        /// </summary>
        [Inject]
        private void Init(IGlobalCameraService iGlobalCameraService,
            IVehicleService iVehicleService,
            IEnvironmentService iEnvironmentService,
            bool IsVR,
            IContextService iContextService,
            IConfiguration configuration,
            ISimulatorModes simulatorModes,
            [InjectOptional] LogicCameraSetting setting,
            [Inject(Id = "environmentCameraTemplate")] GameObject environmentCameraTemplate,
            [Inject(Id = "globalCameraTemplate")] GameObject globalCameraTemplate,
            [Inject(Id = "passengerCameraTemplate")] GameObject passengerCameraTemplate,
            [Inject(Id = "CamParams")] CamParams camParams,
            [InjectOptional] RaycastUnderRoof raycastUnderRoof,
            [InjectOptional] SignalBus signalBus)
        {
            _setting = setting;

            _environmentCameraTemplate = environmentCameraTemplate;
            _globalCameraTemplate = globalCameraTemplate;
            _passengerCameraTemplate = passengerCameraTemplate;
            _signalBus = signalBus;
            
            globalCameraService = iGlobalCameraService;
            vehicleService = iVehicleService;
            environmentService = iEnvironmentService;
            contextService = iContextService;
            
            _cameraScenerySetting = configuration.GetSetting<CameraScenerySetting>();
            _raycastUnderRoof = raycastUnderRoof;
            
            // Enable VR HUD Camera
            EnableVRHudCameras(IsVR);
            
            // Creation must come before layout, because ConfigureCameras reads the cameras through
            // CamerasRoot children and their indexes.
            InstanceCameras(setting);
            ConfigureCameras(setting);

            // For example, with userBehavior true in an instructor installation, the else branch
            // runs and each environment camera loses its UserBehavior component.
            if (camParams.userBehavior && simulatorModes.InstallationMode != Mode.Instructor)
            {
                InitUserBehaviorEffects();
            }
            else
            {
                RemoveUserBehavior();
            }
            
            // The additional-camera list was filled by InstanceCameras just above. The sky
            // components are added now if the environment is ready, or once from the ready event
            // otherwise.
            if (environmentService.IsServiceReady)
            {
                InitializeEnviroCameras();
            }
            else
            {
                environmentService.OnServiceReady += OnEnvironmentServiceServiceReady;
            }
            
            // Roof detection is only started from the ready event, and only when a
            // RaycastUnderRoof instance was injected.
            if (raycastUnderRoof != null)
            {
                environmentService.OnServiceReady += HandleEnvironmentReady;
            }
            
            // Runs last so that screen overrides win over the layout ConfigureCameras just wrote.
            UpdateOverrideSettings(setting.ScreenConfigurations);
        }

        /// <summary>
        /// One-shot handler. It unsubscribes itself, points the raycaster at this camera's
        /// transform with a 2-second interval, and starts its ceiling-check coroutine. The
        /// enumerator is kept in a field.
        /// </summary>
        private void HandleEnvironmentReady(IService service)
        {
            environmentService.OnServiceReady -= HandleEnvironmentReady;
            _raycastUnderRoof.CasterTransform = transform;
            _raycastUnderRoof.RaycastIntervalInSeconds = 2;
            _raycastUnderRoof.OnUnderRoof += HandleUnderRoof;
            _rayCastForCeiling = _raycastUnderRoof.RayCastForCeiling();
            StartCoroutine(_rayCastForCeiling);
        }
        
        /// <summary>
        /// Forwards each under-roof result as a VehicleEnterInZone signal. Nothing is sent when no
        /// signal bus was injected.
        /// </summary>
        private void HandleUnderRoof(bool inside)
        {
            _signalBus?.Fire(new VehicleEnterInZone(inside));
        }

        /// <summary>
        /// Adds the lite or the full additional sky camera component to each queued camera,
        /// depending on the running sky version. Weather effects are turned off on each added
        /// component. Every call adds another component, so it is reached only once per path from
        /// Init.
        /// </summary>
        private void InitializeEnviroCameras()
        {
            foreach (var cam in _enviroAdditionalCameras)
            {
                if (EnviroSkyMgr.instance.currentEnviroSkyVersion.Equals(EnviroSkyMgr.EnviroSkyVersion.LW))
                {
                    cam.AddComponent<EnviroLiteAdditionalCamera>();
                    cam.GetComponent<EnviroLiteAdditionalCamera>().addWeatherEffects = false;
                }
                else
                {
                    cam.AddComponent<EnviroAdditionalCamera>();
                    cam.GetComponent<EnviroAdditionalCamera>().addWeatherEffects = false;
                }
            }
        }

        private void OnEnvironmentServiceServiceReady(IService service)
        {
            environmentService.OnServiceReady -= OnEnvironmentServiceServiceReady;
            InitializeEnviroCameras();
        }
        
        /// <summary>
        /// Pairs environment camera i with screen configuration entry i. The list must have at
        /// least as many entries as there are environment cameras. Inactive cameras are skipped,
        /// and each override flag applies only its own property.
        /// </summary>
        private void UpdateOverrideSettings(List<LogicCameraSetting.CameraScreenConfiguration> screenConfiguration)
        {
	        for (int i = 0; i < EnvironmentCameras.Length; i++)
	        {
                if (EnvironmentCameras[i].gameObject.activeSelf)
                {
                    if (screenConfiguration[i].overridePosition)
                    {
                        EnvironmentCameras[i].transform.localPosition = screenConfiguration[i].positionTransform;
                    }

                    if (screenConfiguration[i].overrideRotation)
                    {
                        EnvironmentCameras[i].transform.localRotation = Quaternion.Euler(screenConfiguration[i].rotation);
                    }

                    if (screenConfiguration[i].overrideFOV)
                    {
                        EnvironmentCameras[i].fieldOfView = screenConfiguration[i].FOV;
                    }

                    if (screenConfiguration[i].overrideFrustum)
                    {
                        var horizotalFrustum = screenConfiguration[i].horizontalFrustum;
                        var verticalFrustum = screenConfiguration[i].verticalFrustum;
                        
                        // Both offsets at zero means no shift: the camera goes back to the
                        // projection Unity computes from its field of view and aspect.
                        if (horizotalFrustum == 0f && verticalFrustum == 0f)
                        {
                            EnvironmentCameras[i].ResetProjectionMatrix();
                        }
                        else
                        {
                            var screenCam = EnvironmentCameras[i];
                            // Removed with DestroyImmediate, so the PostProcessLayer is already
                            // gone when the custom matrix is assigned.
                            DestroyImmediate(screenCam.GetComponent<PostProcessLayer>());
    
                            // Entries [0,2] and [1,2] of a perspective matrix shift the frustum
                            // centre sideways and up or down, giving an off-centre projection. For
                            // example, a horizontal value of 0.2 moves the view window right
                            // without rotating the camera.
                            var m = screenCam.projectionMatrix;
                            m[0, 2] = screenConfiguration[i].horizontalFrustum;
                            m[1, 2] = screenConfiguration[i].verticalFrustum;
    
                            // Assigning projectionMatrix makes the camera keep this custom matrix
                            // until ResetProjectionMatrix is called.
                            screenCam.projectionMatrix = m;
                        }
                    }
                }
	        }
        }
        
        /// <summary>
        /// Writes the behaviour data into the FSM, then fires the FSM event whose name is the
        /// behaviour enum's text. Target and pivot are only overwritten when non-null, so a null
        /// keeps the previous FSM value. CurrentBehaviour stores a copy, so later edits to the
        /// argument don't change it.
        /// </summary>
        public void ChangeBehaviour(ICameraBehaviourData behaviour)
        {
			if (behaviour == null)
			{
				Debug.LogError("LogicCamera Camera Behaviour is null. Cannot change camera behaviour");
				return;
			}
			
			_behaviourDataVar.Value = (UnityEngine.Object)behaviour;
			
			if (behaviour.Target != null)
			{
                _targetVar.Value = behaviour.Target;
			}

            if (behaviour.Pivot != null)
            {
                _pivotVar.Value = behaviour.Pivot.gameObject;
            }

            _FSM.SendEvent(behaviour.Behaviour.ToString());
            CurrentBehaviour = behaviour.Copy();
        }

        /// <summary>
        /// Moves this rig to the local offset stored on the pivot for the given type. It replaces
        /// both the local position and the local Euler angles.
        /// </summary>
        public void ChangePivot(Pivot pivot, PIVOT_TYPE type)
        {
            var pivotTypeInfo = pivot.GetPivotTypeInfo(type);
            transform.localPosition = pivotTypeInfo.PositionOffset;
            transform.localEulerAngles = pivotTypeInfo.RotationOffset;
        }
        
        /// <summary>
        /// Reuses the existing cameras rather than rebuilding them. The flag makes a call arriving
        /// while a change is in progress return without invoking the callback. The work below is
        /// synchronous, so the callback always runs after the new setting is applied.
        /// </summary>
        public void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
        {
            if (isCreatingCameras)
            {
                return;
            }
            isCreatingCameras = true;
            ConfigureNewCameraSettings(setting);
            changeRenderModeCompleteAction?.Invoke(this);
        }
        
        private void ConfigureNewCameraSettings(LogicCameraSetting setting)
        {
            // Only layers that are keys here can be switched off later. Environment is seeded as
            // false and is turned off when the new setting lists no environment layer. Global or
            // passenger layers missing from the setting are not keys, so they keep their current
            // state.
            var settedLayers = new Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool>(3) {{LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, false}};
            for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
            {
                var cameraLayer = setting.CameraLayersWithNumber[i].layer;
                EnableCameras(setting, cameraLayer, settedLayers);
            }
            DeactivatedCameras(settedLayers);

            ConfigureCameras(setting);

            UpdateOverrideSettings(setting.ScreenConfigurations);
            
            isCreatingCameras = false;
            // The stored setting is swapped only after every camera has been reconfigured with the
            // new one.
            _setting = setting;
        }

        /// <summary>
        /// Marks the layer as set and keeps the first NumberOfCameras cameras of that layer active.
        /// For example, with 3 cameras and NumberOfCameras 1, camera 0 stays on and cameras 1 and 2
        /// are turned off. No cameras are created, so a larger number just leaves all existing ones
        /// on.
        /// </summary>
        private void EnableCameras(LogicCameraSetting setting, LogicCameraLayer layer, Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool> settedLayer)
        {
            // This is the setting-wide camera count, not the per-layer count used in
            // InstanceCameras.
            var camerasToStay = setting.NumberOfCameras;
            var camerasInsideLayer = cameraDictionary[layer.LayerType];
            settedLayer[layer.LayerType] = true;
            
            for (int i = 0; i < camerasInsideLayer.Count; i++)
            {
                var activatedCamera = i < camerasToStay;
                camerasInsideLayer[i].gameObject.SetActive(activatedCamera);
                if (activatedCamera)
                {
                    ConfigureUnityCameraSetting(layer, camerasInsideLayer[i].gameObject);
                }
            }
        }

        /// <summary>
        /// Turns off every camera of each layer still marked false after EnableCameras has run for
        /// the setting's layers.
        /// </summary>
        private void DeactivatedCameras(Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool> settedLayers)
        {
            foreach (var keyValuePair in settedLayers)
            {
                if (keyValuePair.Value == false)
                {
                    var cameras = cameraDictionary[keyValuePair.Key];
                    foreach (var camera in cameras)
                    {
                        camera.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Camera must set to enable/disable by keys.
        /// Other apps must have enable all the camera on init, but disable system control by default,
        /// instructors in other apps must be able to enable this feature on IASetup application
        /// </summary>
        /// <param name="enable"></param>
        public void EnableInstancedCameras(bool enable)
        {
            StartCoroutine(DelayedEnableCameras(enable));
        }

        /// <summary>
        /// Polls each frame end until at least one camera exists, then waits one more frame end.
        /// After that it toggles one camera per frame; three cameras take three frames.
        /// </summary>
        private IEnumerator DelayedEnableCameras(bool enable)
        {
            while (_instancedCameras == null || _instancedCameras.Count <= 0)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame(); // Prevent delayed one frame

            foreach(var camera in _instancedCameras)
            {
                camera.SetActive(enable);
                yield return null;
            }
        }
        
        public void EnableInstancedCamerasWithLayer(bool enable, string layer)
        {
	        StartCoroutine(DelayedEnableCamerasWithLayer(enable, layer));
        }

        /// <summary>
        /// Waits like DelayedEnableCameras, then toggles only the cameras whose culling mask
        /// includes the named layer. A null or empty name changes nothing.
        /// </summary>
        private IEnumerator DelayedEnableCamerasWithLayer(bool enable, string layer)
        {
	        while (_instancedCameras == null || _instancedCameras.Count <= 0)
	        {
		        yield return new WaitForEndOfFrame();
	        }

	        Debug.Log (">>>>>>>>>>>>>>>>>> ENABLE CAMERAS WITH LAYER: " + layer + " = " + enable);
	        
	        foreach(var camera in _instancedCameras)
	        {
		        if (ObjectUtil.IsNotNull(layer) && !layer.Equals("") && 
		            LayerMaskExtensions.IsLayerInLayerMask (camera.gameObject.GetComponent<Camera>().cullingMask, LayerMask.NameToLayer(layer)))
		        {
			        camera.SetActive(enable);
		        }
	        }
        }
        
        /// <summary>
        /// Runs from OnDestroy. It destroys the created cameras, clears and drops the list and the
        /// dictionary, then destroys every child of the cameras root. After this, the layer
        /// accessors throw because the dictionary is null.
        /// </summary>
        private void DestroyLogicCamera()
        {
            audioListenerHasBeenAdded = false;
            
            for (int i = 0; i < InstancedCameras.Count; i++)
            {
                Destroy (InstancedCameras [i]);
            }
            
            InstancedCameras.Clear();
            InstancedCameras = null;

            cameraDictionary.Clear();
            cameraDictionary = null;
            
            // Walks the children backwards, so DestroyImmediate in the editor, which detaches
            // children at once, doesn't shift the indexes still to be visited.
            for (int i = CamerasRoot.childCount-1; i >=0 ; i--)
            {
                if (Application.isEditor)
                    DestroyImmediate(CamerasRoot.GetChild(i).gameObject);
                else
                    Destroy(CamerasRoot.GetChild(i).gameObject);
            }
        }
        
        private IEnumerator DelayedInstanceCameras(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
        {
            while (CamerasRoot.childCount > 0)
            {
                yield return new WaitForEndOfFrame();
            }

            for (int i = 0; i < 4; ++i)
            {
                yield return null;
            }

            InstanceCameras(setting);
            ConfigureCameras(setting);
            
            if (changeRenderModeCompleteAction != null)
            {
                changeRenderModeCompleteAction(this);
            }
            isCreatingCameras = false;
            
        }
        
        private IEnumerator DelayedFadeOut()
        {
            yield return new WaitForSeconds(2);
        }

        /// <summary>
        /// Adds one key per layer type with Dictionary.Add, which throws on a duplicate. So it can
        /// only run once on a fresh dictionary. It then creates one child layer object per setting
        /// entry, in list order.
        /// </summary>
        private void InstanceCameras(LogicCameraSetting setting)
        {
			if (setting.IncludeAudioSource && !audioListenerHasBeenAdded)
            {
			    audioListenerHasBeenAdded = false;
            }

            cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT,new List<Camera>());
		    cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL, new List<Camera>());
		    cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER, new List<Camera>());
            
		    _setting = setting;
		    
            for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
            {
                var cameraLayer = setting.CameraLayersWithNumber[i].layer;
                var numberOfCameras = setting.CameraLayersWithNumber[i].numberOfCameras;
                // Uses the per-entry camera count, so layers may differ in size. For example,
                // entries with 3 and 1 cameras give Layer children with 3 and 1 cameras.
                CreateLayer(null, cameraLayer, numberOfCameras, setting.IncludeAudioSource, setting.AudioSourcePosition, setting.ScreenConfigurations);
            }
        }
        
        /// <summary>
        /// Creates a child named "Layer_" plus the layer id under the cameras root with a reset
        /// local transform. It then clones numberOfCameras cameras into it, configures each, and
        /// appends each to both the flat list and the layer's dictionary entry.
        /// </summary>
        private void CreateLayer(LogicCameraLayer parentLayer, LogicCameraLayer cameraLayer, int numberOfCameras, bool includeAudioSource, ScreenConfiguration.ScreenPosition audioPosition, List<LogicCameraSetting.CameraScreenConfiguration> screenConfiguration)
        {
            var layer = new GameObject("Layer_" + cameraLayer.Id);
            layer.transform.SetParent(CamerasRoot, false);
            layer.transform.ResetLocalTransform();
            
            for (int c = 0; c < numberOfCameras; c++)
            {
                // C. Create camera game object for layer
                var camGo = CreateCameraForLayer(cameraLayer.LayerType, string.Format("Camera_{0}", c), layer.transform);
                InstancedCameras.Add(camGo);
                camGo.SetActive(true);

                var unityCamera = ConfigureUnityCameraSetting(cameraLayer, camGo);
                // The jitter component is optional on the template; when it is present, it
                // receives the vehicle service.
                unityCamera.GetComponent<AdaptativeJitter>()?.Initialize(vehicleService);
              
                if (cameraLayer.FlareLayer)
                {
                    camGo.AddComponent<FlareLayer>();
                }

                // Adds the listener pair only to the first camera, across all layers, whose screen
                // location equals the audio position. For camera indexes past the end of the
                // screen list, the first entry is used: with 3 entries, camera 3 is matched
                // against entry 0.
                if (!audioListenerHasBeenAdded & includeAudioSource && (c >= screenConfiguration.Count ? screenConfiguration.First() : screenConfiguration[c]).Location == audioPosition)
                {
                    audioListenerHasBeenAdded = true;
                    
                    camGo.AddComponent<AkAudioListener>();
                    camGo.AddComponent<AudioListener>();
                }
                
                ConfigureEnviroSkyCameras(camGo, cameraLayer.LayerType, c >= screenConfiguration.Count ? screenConfiguration.First() : screenConfiguration[c]);
                // Reads the stored setting, which InstanceCameras assigned before creating any
                // layer.
                ConfigureAA(unityCamera, _setting);
                cameraDictionary[cameraLayer.LayerType].Add(unityCamera);
            }
        }

        /// <summary>
        /// Only affects environment cameras. A camera on the Left or Eyes location is tagged as the
        /// main sky camera. Any other location is queued for an additional sky component, unless
        /// the environment service is the debug one.
        /// </summary>
        private void ConfigureEnviroSkyCameras(GameObject cam, LOGIC_CAMERA_LAYER_TYPE cameraLayer, LogicCameraSetting.CameraScreenConfiguration cameraScreenConfiguration)
        {
            if (!cameraLayer.Equals(LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT))
            {
                // Only environment camera has mirror additional cameras
                return;
            }

            var screenLocationUsed = cameraScreenConfiguration.Location;

            if (screenLocationUsed == ScreenConfiguration.ScreenPosition.Left
                || screenLocationUsed == ScreenConfiguration.ScreenPosition.Eyes) // it means the environment camera is in the centre
            {
                cam.tag = "MainCameraEnviro";
            }
            else if (!(environmentService is DebugEnvironmentService))
            {
                _enviroAdditionalCameras.Add(cam);
            }
        }
        
        /// <summary>
        /// Copies the layer's render mask, clear flags and rendering path onto the camera. Cull
        /// distances and the far plane come from the scenery setting's low-visibility or normal
        /// values, chosen by the environment's current visibility. Passenger cameras always get a
        /// 25-unit far plane instead. Occlusion culling is always turned on.
        /// </summary>
        private Camera ConfigureUnityCameraSetting(LogicCameraLayer cameraLayer, GameObject c)
        {
            var cam = c.GetComponent<Camera>();
            cam.cullingMask = cameraLayer.LayersToRender.value;
            cam.layerCullDistances = environmentService.IsLowVisibility()
                ? _cameraScenerySetting.LowVisibilityCullDistances.cullDistances
                : _cameraScenerySetting.CullDistances.cullDistances;
            cam.nearClipPlane = _cameraScenerySetting.Near;
            
            if (cameraLayer.LayerType == LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER)
            {
                cam.farClipPlane = 25.0f;
            } else {
                cam.farClipPlane = environmentService.IsLowVisibility() ? _cameraScenerySetting.LowVisibilityFar : _cameraScenerySetting.Far;
            }
            cam.clearFlags = cameraLayer.ClearFlags;
            cam.useOcclusionCulling = true;
            cam.renderingPath = cameraLayer.RenderingPath;
            if (cam.clearFlags == CameraClearFlags.Skybox) cam.backgroundColor = new Color(0, 0, 0, 1);
            
            return cam;
        }

        /// <summary>
        /// Picks the template matching the layer type and clones it under the layer object, keeping
        /// local coordinates, and names the clone.
        /// </summary>
        private GameObject CreateCameraForLayer(LOGIC_CAMERA_LAYER_TYPE layerType, string cameraName, Transform parentTransform)
        {
            GameObject camGo = null;

            GameObject template = null;
            switch (layerType)
            {
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT:
                    template = _environmentCameraTemplate;
                    break;
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL:
                    template = _globalCameraTemplate;
                    break;
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER:
                    template = _passengerCameraTemplate;
                    break;
            }

            camGo = Instantiate(template, parentTransform, false);

            if (camGo != null)
            {
                camGo.name = cameraName;
            }

            return camGo;
        }
        
        /// <summary>
        /// Uses per-vehicle camera data when the vehicle service is ready and has it. Otherwise it
        /// splits the setting's field of view evenly across the cameras and fans them out in yaw.
        /// Each setting layer i is read from CamerasRoot child i, so creation order matters.
        /// </summary>
        private void ConfigureCameras(LogicCameraSetting setting)
        {
            if (vehicleService.IsServiceReady && vehicleService.StaticInfo.CameraData.IsNotNull())
            {
                ConfigureCameras(setting, vehicleService.StaticInfo.CameraData);
            }
            else
            {
                var size = new Rect(0,0,1,1);

                int layerSize = setting.NumberOfCameras;

                var screenPositions = setting.ScreenConfigurations.Select(w => w.Location).ToList();
                var width = globalCameraService.FullWidth(screenPositions) * size.width;
            
                var aspect = width / (globalCameraService.FullHeight(screenPositions));

                // Horizontal degrees per camera. For example, 180 degrees over 3 cameras gives 60
                // degrees each.
                float fieldOfView = setting.FieldOfView/layerSize;
                var angle = fieldOfView * Mathf.PI / 180.0f;
                
                //get the height   
                var distFromEye = Mathf.Abs(globalCameraService.FullWidth(screenPositions) * size.width / layerSize / 2f / Mathf.Tan(angle / 2f));
                var distFromOrigin = globalCameraService.FullHeight(screenPositions) / 2f;
                // Unity's fieldOfView is vertical, so this converts to the vertical angle that the
                // screen height covers at that distance. With height 1: 2·atan(0.5 / 0.866) ≈ 60
                // degrees.
                var newFieldOfView = 2f * Mathf.Atan(distFromOrigin / distFromEye);
                var newFieldOfViewInDegrees = 180f * newFieldOfView / Mathf.PI;


                // External three-camera setups use fixed yaws of -62, 0 and 62 degrees with the
                // horizontal slice angle, instead of the computed vertical angle.
                var layerWithTwoCameras = setting.CameraType == LOGIC_CAMERAS.EXTERNAL && setting.NumberOfCameras == 3;
                var offsetRotationAngle = 62.0f;
                var externalCameraRotationAngle = -62.0f;
                
                var windowSizePart = (float)size.width / layerSize;
                // Each camera's aspect is the total aspect divided by the camera count. Width 3
                // and height 1 over 3 cameras gives 1.
                var screenWidthPart = aspect / layerSize;
                
                var cameraLayerTypeToCameraLayerNumberCameras = BuildLayerChildToSettingDictionary(setting);
            
                for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
                {
                    // Child i of the cameras root is the layer object built from setting entry i.
                    var unityCameras = CamerasRoot.GetChild(i).gameObject.GetComponentsInChildren<Camera>();
                
                    if (unityCameras.Length == 0) continue;

                    var lcs = unityCameras.ToList();

                    foreach (Camera cam in unityCameras)
                    {
                        // Cameras whose name contains "RenderCamera" are left out of the layout
                        // and keep their own settings.
                        if (cam.name.Contains("RenderCamera"))
                            lcs.Remove(cam);
                    }

                    // Starts half a slice before the left edge, so that the first addition in the
                    // loop centres camera 0 on its slice. For 180 degrees over 3 cameras: -90 - 30
                    // = -120, then -60, 0 and 60.
                    var angleRotation = -setting.FieldOfView / 2 - (fieldOfView / 2);
                    var x = size.x;
                    var cameraLayerNumberCameras = setting.CameraLayersWithNumber[cameraLayerTypeToCameraLayerNumberCameras[i]];

                    for (int c = 0; c < lcs.Count; c++)
                    {
                        angleRotation += fieldOfView;
                        var lc = lcs[c];
                        if (setting.CameraType != LOGIC_CAMERAS.OTHER)
                        {
                            // With more than one distance asset, camera c uses entry c, so that
                            // list needs an entry per camera. Otherwise every camera uses the
                            // first entry.
                            AddCulling(lc, _cameraScenerySetting.DistancesToUse.Count > 1 ? _cameraScenerySetting.DistancesToUse[c] : _cameraScenerySetting.DistancesToUse[0]);
                        }
                        lc.fieldOfView = layerWithTwoCameras ? fieldOfView : (float)newFieldOfViewInDegrees;
                        // Depth grows with the layer index, so cameras of later layers render
                        // after earlier ones.
                        lc.depth = i + 1;
                        lc.aspect = screenWidthPart;
                        globalCameraService.SetDisplay(lc, GetPosition(setting, cameraLayerNumberCameras, c));
                        globalCameraService.SetViewportRect(lc, GetPosition(setting, cameraLayerNumberCameras, c), setting.IsGlobalViewport);
                        
                        //assign tag to camera if layer has a tag
                        if (!string.IsNullOrEmpty(cameraLayerNumberCameras.tag))
                        {
                            lc.tag = cameraLayerNumberCameras.tag;
                        }

                        lc.transform.localRotation =
                            Quaternion.Euler(new Vector3(0, layerWithTwoCameras ? externalCameraRotationAngle : angleRotation, 0));
                        x += windowSizePart;
                        externalCameraRotationAngle += offsetRotationAngle;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a camera's screen location. The layer's override list is used when it is
        /// non-empty, otherwise the setting's screen list. When the index is past the end of the
        /// chosen list, its first entry is used. For example, overrides [A, B] give A, B, A for
        /// cameras 0 to 2.
        /// </summary>
        private static ScreenConfiguration.ScreenPosition GetPosition(LogicCameraSetting setting, LogicCameraSetting.CameraLayerNumberCameras layerConfig, int cameraIndex)
        {
            if (layerConfig.positionsToOverride.Any())
            {
                if (layerConfig.positionsToOverride.Count > cameraIndex)
                {
                    return layerConfig.positionsToOverride[cameraIndex];
                }

                return layerConfig.positionsToOverride.First();
            }

            if (setting.ScreenConfigurations.Count > cameraIndex)
            {
                return setting.ScreenConfigurations[cameraIndex].Location;
            }

            return setting.ScreenConfigurations.First().Location;
        }

        /// <summary>
        /// Adds a culling camera component if the camera has none, and makes it take its distances
        /// from the given asset.
        /// </summary>
        private void AddCulling(Camera camera, CullingDistance distanceToUse)
        {
            var cullingCamera = camera.gameObject.GetOrAddComponent<Core.CullingSystem.CullingCamera>();
            cullingCamera.cullingDistanceScriptable = distanceToUse;
            cullingCamera.overrideMode = Core.CullingSystem.CullingCamera.OverrideDistance.Scriptable;
        }

        /// <summary>
        /// Applies the vehicle data's field of view, local position and orientation for each camera
        /// index. Unlike the computed layout, it doesn't skip RenderCamera cameras. The override or
        /// screen list is indexed by c with no fallback, so it needs an entry for every camera in
        /// the layer.
        /// </summary>
        private void ConfigureCameras(LogicCameraSetting setting, CameraVehicleData cameraData)
        {
	        var cameraLayerTypeToCameraLayerNumberCameras = BuildLayerChildToSettingDictionary(setting);
	        
            for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
            {
                var unityCameras = CamerasRoot.GetChild(i).gameObject.GetComponentsInChildren<Camera>();
                var cameraLayerNumberCameras = setting.CameraLayersWithNumber[cameraLayerTypeToCameraLayerNumberCameras[i]];

                for (int c = 0; c < unityCameras.Length; c++)
                {
                    var cam = unityCameras[c];
                    
                    if (setting.CameraType != LOGIC_CAMERAS.OTHER)
                    {
                        AddCulling(cam, _cameraScenerySetting.DistancesToUse.Count > 1 ? _cameraScenerySetting.DistancesToUse[c] : _cameraScenerySetting.DistancesToUse[0]);
                    }

                    var data = cameraData.GetData(c);
                    cam.fieldOfView = data.fieldOfView;
                    cam.depth = i + 1;
                    cam.transform.localPosition = data.position;
                    cam.transform.localRotation = Quaternion.Euler(data.orientation);
                    
                    // The viewport is always set with the global-viewport flag off here, unlike
                    // the computed path, which passes the setting's flag.
                    globalCameraService.SetDisplay(cam, cameraLayerNumberCameras.positionsToOverride.Any() ? cameraLayerNumberCameras.positionsToOverride[c] : setting.ScreenConfigurations[c].Location);
                    globalCameraService.SetViewportRect(cam, cameraLayerNumberCameras.positionsToOverride.Any() ? cameraLayerNumberCameras.positionsToOverride[c] : setting.ScreenConfigurations[c].Location, false);
                    
                    //assign tag to camera if layer has a tag
                    if (!string.IsNullOrEmpty(cameraLayerNumberCameras.tag))
                    {
                        cam.tag = cameraLayerNumberCameras.tag;
                    }
                }
            }
        }
        
        private int ScreenWidth
        {
            get { return Screen.width; }
        }
        
        /// <summary>
        /// Copies the configured antialiasing mode onto the camera's post-process layer and sets
        /// that mode's own parameters. Modes without a case only get the mode itself. Cameras
        /// without a post-process layer are left untouched.
        /// </summary>
        private void ConfigureAA(Camera cam, LogicCameraSetting setting)
        {
            var postProcessLayer = cam.GetComponent<PostProcessLayer>();
            if (postProcessLayer != null)
            {
                postProcessLayer.antialiasingMode = setting.AntialiasingConfig.antiAliasingMode;

                switch (setting.AntialiasingConfig.antiAliasingMode)
                {
                    case PostProcessLayer.Antialiasing.TemporalAntialiasing:
                        postProcessLayer.temporalAntialiasing.jitterSpread = setting.AntialiasingConfig.TemporalAntialiasing.jitterSpread;
                        postProcessLayer.temporalAntialiasing.sharpness = setting.AntialiasingConfig.TemporalAntialiasing.sharpness;
                        postProcessLayer.temporalAntialiasing.motionBlending = setting.AntialiasingConfig.TemporalAntialiasing.motionBlending;
                        postProcessLayer.temporalAntialiasing.stationaryBlending = setting.AntialiasingConfig.TemporalAntialiasing.stationaryBlending;
                        break;

                    case PostProcessLayer.Antialiasing.FastApproximateAntialiasing:
                        postProcessLayer.fastApproximateAntialiasing.fastMode = setting.AntialiasingConfig.FastApproximateAntialiasing.fastMode;
                        postProcessLayer.fastApproximateAntialiasing.keepAlpha = setting.AntialiasingConfig.FastApproximateAntialiasing.keepAlpha;
                        break;
                    
                    case PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing:
                        postProcessLayer.subpixelMorphologicalAntialiasing.quality =
                            setting.AntialiasingConfig.SubpixelMorphologicalAntialiasing.quality;
                        break;
                }

              // Set for every camera that has a post-process layer, whatever the antialiasing
              // mode.
              postProcessLayer.finalBlitToCameraTarget = false;
            }
            
        }

        private void OnDestroy()
        {
            DestroyLogicCamera();
        }

        /// <summary>
        /// Converts a list of camera cameraLayers to a dictionary that has as a key the index should be 
        /// in the child list, and as value the original position from the list. It's necessary if a 
        /// child list element is deleted in the middle otherwise the final child list index is incorrect.
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        private Dictionary<int,int> BuildLayerChildToSettingDictionary(LogicCameraSetting setting)
        {
			var cameraLayerTypeToCameraLayerNumberCameras = new Dictionary<int, int>();
			
            var layerChildIndex = -1;
	        
            for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
            {
		        // As written, this maps each child index to the same setting index (0→0, 1→1, and
		        // so on), one entry per setting layer.
		        cameraLayerTypeToCameraLayerNumberCameras.Add(++layerChildIndex,i);
	        }

            return cameraLayerTypeToCameraLayerNumberCameras;
        }

        
        public override string ToString()
        {
            return "LogicCamera [" + name + "]";
        }
        
        /// <summary>
        /// Like the other driver-condition relays below, this only reaches environment cameras that
        /// still carry a UserBehavior component; Init removes them unless the effects are enabled.
        /// </summary>
        public void ApplyBreathalyerLevel(BreathalyzerLevel level)
        {
            foreach (var cam in EnvironmentCameras)
            {
                if (cam.GetComponent<UserBehavior>().IsNotNull())
                {
                    cam.GetComponent<UserBehavior>().ApplyBreathalyerLevel(level);
                }
            }
        }

        public void ApplyTirednessLevel(TirednessLevel level)
        {
            foreach (var cam in EnvironmentCameras)
            {
                if (cam.GetComponent<UserBehavior>().IsNotNull())
                {
                    // Passing true also marks the effect as active, even if it was inactive
                    // before.
                    cam.GetComponent<UserBehavior>().ApplyTirednessLevel(level, true);
                }
            }
        }

        /// <summary>
        /// Enables each component and hands it the context service, starting it active.
        /// </summary>
        private void InitUserBehaviorEffects()
        {
            foreach (var cam in EnvironmentCameras)
            {
                if (cam.GetComponent<UserBehavior>().IsNotNull())
                {
                    cam.GetComponent<UserBehavior>().enabled = true;
                    cam.GetComponent<UserBehavior>().Init(contextService, true);
                }
            }
        }

        /// <summary>
        /// Disables the component first and then destroys it; Destroy only takes effect later in
        /// the frame.
        /// </summary>
        private void RemoveUserBehavior()
        {
            foreach (var cam in EnvironmentCameras)
            {
                if (cam.GetComponent<UserBehavior>().IsNotNull())
                {
                    cam.GetComponent<UserBehavior>().enabled = false;
                    Destroy(cam.GetComponent<UserBehavior>());
                }
            }
        }

        public void ApplyNextBreathalyerLevel(bool nextLevel)
        {
            foreach (var cam in EnvironmentCameras)
            {
                if (cam.GetComponent<UserBehavior>().IsNotNull())
                {
                    cam.GetComponent<UserBehavior>().ApplyNextBreathalyerLevel(nextLevel);
                }
            }
        }
        
        public void ApplyNextTirednessLevel(bool nextLevel)
        {
            foreach (var cam in EnvironmentCameras)
            {
                if (cam.GetComponent<UserBehavior>().IsNotNull())
                {
                    cam.GetComponent<UserBehavior>().ApplyNextTirednessLevel(nextLevel);
                }
            }
        }

        /// <summary>
        /// Turns the shared VR HUD camera on only in VR. Nothing happens when no HUD camera is
        /// assigned in the inspector.
        /// </summary>
        private void EnableVRHudCameras(bool IsVR)
        {
	        if (_VRHudCameraForBothEyes != null)
	        {
		        _VRHudCameraForBothEyes.enabled = IsVR;
	        }
        }

        [SerializeField] private Camera _VRHudCameraForBothEyes;

        [SerializeField]
        public Camera VRHudCamera
        {
	        get { return _VRHudCameraForBothEyes; }
        }

        /// <summary>
        /// The HUD anchor is the HUD camera's first child. It returns null when no HUD camera is
        /// assigned, and the camera needs at least one child.
        /// </summary>
        public Transform HudPivot
        {
	        get
	        {
		        if (_VRHudCameraForBothEyes != null)
		        {
			        return _VRHudCameraForBothEyes.transform.GetChild(0);
		        }

		        return null;
	        }
        }
        
        private GameObject _environmentCameraTemplate;
	    private GameObject _globalCameraTemplate;
	    private GameObject _passengerCameraTemplate;
	    
        private IGlobalCameraService globalCameraService;
        [InjectOptional]
        private IAWSCameraService cameraService;
        private IVehicleService vehicleService;
        private IEnvironmentService environmentService;
        private IContextService contextService;
        private ISceneryService _sceneryService;
        
        private Collider cameraCollider;

        private UserBehavior _userBehavior;
        private List<GameObject> _instancedCameras;
        private LogicCameraSetting _setting;
        private PlayMakerFSM _FSM;
        private FsmGameObject _targetVar;
        private FsmGameObject _pivotVar;
        private FsmObject _behaviourDataVar;
        private bool audioListenerHasBeenAdded;
        private Transform _camerasRoot;
        private GameObject _canvasRoot;
        private bool isCreatingCameras;
        private CameraScenerySetting _cameraScenerySetting;
        private IConfiguration _configuration;
        private RaycastUnderRoof _raycastUnderRoof;
        private IEnumerator _rayCastForCeiling;
        private SignalBus _signalBus;
    }

    /// <summary>
    /// The driver's condition as a camera effect: a breathalyzer (alcohol) level and a tiredness
    /// level, set directly or stepped one level up or down (clamped at NONE and HIGH).
    /// </summary>
    public class UserBehavior : MonoBehaviour
    {
        private IContextService contextService;

        /// <summary>
        /// Set directly, or moved one step by ApplyNextBreathalyerLevel.
        /// </summary>
        public BreathalyzerLevel BreathalyzerLevel { get; private set; }
        public TirednessLevel TirednessLevel { get; private set; }
        /// <summary>
        /// Set by Init and by ApplyTirednessLevel; a level step keeps the current value.
        /// </summary>
        public bool IsActive { get; private set; }

        public void Init(IContextService contextService, bool active)
        {
            this.contextService = contextService;
            IsActive = active;
        }

        public void ApplyBreathalyerLevel(BreathalyzerLevel level)
        {
            BreathalyzerLevel = level;
        }

        /// <summary>
        /// The flag says whether the effect is shown right away.
        /// </summary>
        public void ApplyTirednessLevel(TirednessLevel level, bool active)
        {
            TirednessLevel = level;
            IsActive = active;
        }

        public void ApplyNextBreathalyerLevel(bool nextLevel)
        {
            // Moves one level up when the flag is true and one down when it is false, stopping at
            // the ends.
            ApplyBreathalyerLevel(Step(BreathalyzerLevel, nextLevel));
        }

        public void ApplyNextTirednessLevel(bool nextLevel)
        {
            // Keeps the current IsActive, so stepping never switches the effect on or off.
            ApplyTirednessLevel(Step(TirednessLevel, nextLevel), IsActive);
        }

        /// <summary>
        /// Treats the enum as consecutive values starting at 0 and clamps the stepped value to the
        /// first and last. For an enum with values 0 to 3: 3 stepped up gives 4, clamped to 3; 0
        /// stepped down gives -1, clamped to 0.
        /// </summary>
        private static T Step<T>(T current, bool up) where T : struct, Enum
        {
            int value = Convert.ToInt32(current) + (up ? 1 : -1);
            int max = Enum.GetValues(typeof(T)).Length - 1;
            return (T)Enum.ToObject(typeof(T), Mathf.Clamp(value, 0, max));
        }
    }
}

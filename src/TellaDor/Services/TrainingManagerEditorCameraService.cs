/*
 * Scene service that creates the single logic camera used in the training manager editor and
 * caches its Camera, FlyCamera, OrthoCamera and PlayMakerFSM components. Most of the camera
 * interface does nothing here: pivot, behaviour and camera-switch requests have empty bodies, and
 * every event except OnServiceReady drops its subscribers. What it does offer is a recorded camera
 * mode, layer toggling on the culling mask, adding and removing the camera from vegetation, and
 * moving the camera. InitializeInScene must run before Start and the methods that use the cached
 * components.
 */
using System;
using RouteCreator;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    /// <summary>
    /// Service that implements the logic camera in a training il or training manager 
    /// </summary>
    public class TrainingManagerEditorCameraService : IAWSCameraService, ISceneService, ITmEditorCameraService, IDisposable
    {
        //Uses own logic camera. Read object pools
        [Inject] private IFactory<LogicCameraSetting, CamParams, ILogicCamera> logicCameraFactory;
        [Inject] private IConfiguration configuration;
        [Inject] private IVegetationService vegetationService;
        /// <summary>
        /// Passed as is to the camera factory in InitializeInScene.
        /// </summary>
        private LogicCameraSetting _cameraSetting;

        
        private FlyCamera _flyCamera;
        private OrthoCamera _orthoCamera;
        private Camera _cam;
        private PlayMakerFSM _camFsm;

        /// <summary>
        /// Decides which vegetation call comes next. It starts true, so the first ToggleVegetation
        /// removes the camera.
        /// </summary>
        private bool isCameraAdded = true;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed
        {
            // Empty accessors drop every subscriber, so handlers added to these events are never
            // called.
            add { }
            remove { }
        }
        public event CameraPivotChanged OnCameraPivotChanged
        {
            add { }
            remove { }
        }

        public event LogicCameraCreated OnCameraCreated
        {
            add { }
            remove { }
        }

        public event CeilingChanged OnCeilingChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Camera mode
        /// </summary>
        public TmCameraModes CameraMode { get; private set; }
        
        private SimpleLogicCamera _mainCamera;
        
        
        public string ServiceName => GetType().ToString();

        
        public bool IsServiceReady { get; private set; }

        /// <summary>
        /// Relies on Unity's null check, so this returns null both before initialization and after
        /// the camera object is destroyed.
        /// </summary>
        public Transform MainCamera => _mainCamera ? _mainCamera.transform : null;

        public ILogicCamera MainLogicCamera => _mainCamera;

        
        public GameObject CurrentPivot { get; private set; }

        public Camera GetCamera()
        {
            return _cam;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // The factory's result is cast to SimpleLogicCamera, and any other ILogicCamera throws
            // InvalidCastException.
            _mainCamera = (SimpleLogicCamera)logicCameraFactory.Create(_cameraSetting, new CamParams(exerciseConfiguration));
            // Each component is looked up once here. Any of them is null if the camera object
            // lacks it.
            _camFsm = _mainCamera.GetComponent<PlayMakerFSM>();
            
            _flyCamera = _mainCamera.gameObject.GetComponent<FlyCamera>();
            _orthoCamera = _mainCamera.gameObject.GetComponent<OrthoCamera>();

            _cam = _mainCamera.gameObject.GetComponent<Camera>();
            
            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        public void Start()
        {
            // Uses the state machine cached by InitializeInScene, so it throws if called before
            // that.
            _camFsm.SendEvent("Start");
        }

        public void FinalizeInScene()
        {
            
        }

        public void OnExerciseEndInScene()
        {
            // Only clears the ready flag. The camera object and cached components are kept.
            IsServiceReady = false;
        }

        public void RequestConfiguration()
        {
            
        }

        public TellaDor.Services.AWSCamera.Pivot NextPivot(TellaDor.Services.AWSCamera.PIVOT_TYPE pType)
        {
            // Pivots are not supported here, so this always returns null.
            return null;
        }

        public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, TellaDor.Services.AWSCamera.Pivot pivot)
        {
            
        }

        public void ChangeBehaviour(TellaDor.Services.AWSCamera.ICameraBehaviourData behaviourData, GameObject target, TellaDor.Services.AWSCamera.Pivot pivot)
        {
            
        }

        public void SetCamera(TellaDor.Services.AWSCamera.PIVOT_TYPE pivotType)
        {
            
        }

        public void SetCamera(TellaDor.Services.AWSCamera.PIVOT_TYPE pivotType, int position)
        {
            
        }

        public void SetDrivingCamera()
        {
            
        }

        public void SetExternalCamera()
        {

        }

        public void SetExternalCamera(int value)
        {

        }

        public void SetTrafficCamera()
        {

        }

        public void SetSceneCamera()
        {
            
        }

        public void SetCinematicCamera()
        {


        }

        public void SetCinematicCamera(int value)
        {
        }

        public void EnableCameras(bool enable)
        {
            
        }

        public void EnablePassengerCamera(bool enable)
        {

            
        }
        public void EnableCamerasWithLayer(bool enable, string layer)
        {
            
        }
        
        public void Dispose()
        {
            
        }

        public void ChangeCameraMode(TmCameraModes cameraMode)
        {
            // Only records the mode. Nothing in this class reacts to it.
            CameraMode = cameraMode;
        }

        public void ToggleCameraLayer(string layer)
        {
            // Does nothing before InitializeInScene has cached the camera.
            if (ObjectUtil.IsNull(_cam)) return;
            // XOR flips the layer's bit, so calling twice restores the mask. A layer with index 5
            // toggles bit value 32.
            _cam.cullingMask ^= 1 << LayerMask.NameToLayer(layer);
        }

        public void ToggleVegetation()
        {
            if (isCameraAdded)
            {
                vegetationService.RemoveCamera(_cam);
            }
            else
            {
                vegetationService.AddCamera(_cam);
            }
            // Flipped after every call, so alternate calls remove and re-add the camera.
            isCameraAdded = !isCameraAdded;
        }

        public void UpdateCameraPosition(Vector3 vector3)
        {
            // Needs the camera created by InitializeInScene and throws before that.
            _mainCamera.transform.position = vector3;
        }

        public void OnBreathalyerLevel(BreathalyzerLevel level)
        {
            
        }

        public void OnTirednessLevel(TirednessLevel level)
        {
            
        }

        public void OnNextBreathalyerLevel(bool nextLevel)
        {
        }

        public void OnNextTirednessLevel(bool nextLevel)
        {
        }
    }
}

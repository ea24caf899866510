/*
 * Owns a GameObject carrying a tree controller and a snow controller, and points their culling
 * groups at the cameras that render vegetation or the Water layer. Injected fields and Init set it
 * up. The first scene-plugin initialisation then starts both systems and waits for the logic
 * cameras before a forced update. Each camera pivot change, and each InitializeInScene call,
 * clears both systems and re-registers the current cameras after a 1.25 second delay. Snow spawn
 * and destroy events are mirrored into a surface list and raised again to outside listeners, and
 * FinalizeInExercise unwinds the subscriptions and destroys the GameObject.
 */
using FENVENIA.DeformableSurfaceCulling;
using FENVENIA.TreeSystem;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.SimulatorModes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using AWSCamera = TellaDor.Services.AWSCamera;
using Zenject;

namespace Legacy.Culling
{
    /// <summary>
    /// Takes part in the orchestrator flow through both interfaces; Init registers the two
    /// callbacks via SubscribeToFlow.
    /// </summary>
    public class CullingManager :
        IInitializeInScene,
        IFinalizeInExercise
    {
        /// <summary>
        /// Filled and emptied by the snow system's spawn and destroy handlers, cleared in
        /// FinalizeInExercise, and handed out uncopied by CurrentDeformableSurfaces.
        /// </summary>
        List<DeformableSurface> selfSavedDeformableSurfaces = new List<DeformableSurface>();
        /// <summary>
        /// Host object for both controllers; destroying it in FinalizeInExercise removes them with
        /// it.
        /// </summary>
        private GameObject manager;
        private TreeSystemController treeSystem;
        private SnowSystemController snowSystem;
        private ICoroutineService coroutineService;
        private IScenesLoaderPlugin scenes;
        private IVehicleService vehicleService;
        private IOrchestrator orchestrator;
        private IBundleService bundleService;
        private IEnvironmentComponents _environmentComponents;
        private ISimulatorModes _simulatorModes;

        /// <summary>
        /// Optional services stay null when not bound, and each use below checks them first.
        /// </summary>
        [InjectOptional]
        private ISceneReplayService replayService;

        [InjectOptional]
        private IAWSCameraService cameraService;

        [InjectOptional]
        private IAWSPIPOCameraService pipoCameraService;

        /// <summary>
        /// _cameras holds the cameras under the last processed logic camera; the other two arrays
        /// hold rearview and deformable-surface cameras and are emptied in FinalizeInExercise.
        /// </summary>
        private Camera[] _cameras;
        private Camera[] _rearviewsCameras;
        private Camera[] _additionalCameras;

        /// <summary>
        /// Event fired, once a deformable surface got created.
        /// <see cref="DeformableSurface"/>
        /// </summary>
        public event Action<DeformableSurface> OnDeformableSurfaceSpawn;

        /// <summary>
        /// Event fired, once a deformable surface got destroyed.
        /// <see cref="DeformableSurface"/>
        /// </summary>
        public event Action<DeformableSurface> OnDeformableSurfaceDestroy;
        
        /// <summary>
        /// Zenject fills fields before it calls [Inject] methods, so the optional camera services
        /// are already set when they are tested here.
        /// </summary>
        [Inject]
        void Init(IOrchestrator orchestrator, IScenesLoaderPlugin scenes, ICoroutineService coroutineService, IVehicleService vehicleService, IBundleService bundleService, IEnvironmentComponents environmentComponents, ISimulatorModes simulatorModes)
        {
            this.bundleService = bundleService;

            this.orchestrator = orchestrator;
            this.scenes = scenes;
            this.coroutineService = coroutineService;
            this.vehicleService = vehicleService;
            this._environmentComponents = environmentComponents;
            this._simulatorModes = simulatorModes;
            manager = new GameObject("CullingManager");
            treeSystem = manager.AddComponent<TreeSystemController>();
            snowSystem = manager.AddComponent<SnowSystemController>();

            // One-shot: OnSceneLoaded unsubscribes itself, so the systems start once per manager.
            scenes.OnPluginInitialized += OnSceneLoaded;

            // Only one pivot source is used: the pipo service when bound, otherwise the main
            // camera service; FinalizeInExercise removes the same one.
            if (pipoCameraService.IsNotNull())
            {
                pipoCameraService.OnCameraPivotChanged += OnPivotChanged;
            }

            if (pipoCameraService.IsNull() && cameraService.IsNotNull())
            {
                cameraService.OnCameraPivotChanged += OnPivotChanged;
            }

            SubscribeToFlow(this.orchestrator);
        }

        /// <summary>
        /// Surface events are hooked before snowSystem.Init so any spawn raised during
        /// initialisation already reaches AddDeformableSurface.
        /// </summary>
        private void OnSceneLoaded(IOrchestratorPlugin plugin)
        {
            snowSystem.OnSpawn += AddDeformableSurface;
            snowSystem.OnDestroy += RemoveDeformableSurface;

            treeSystem.Init();
            snowSystem.Init(bundleService);

            scenes.OnPluginInitialized -= OnSceneLoaded;

            coroutineService.StartCoroutine(this, WaitForCamerasToBeCreated());
        }

        /// <summary>
        /// Polls once per frame until each bound service reports its camera; with neither service
        /// bound it goes straight to ForceUpdate.
        /// </summary>
        IEnumerator<float> WaitForCamerasToBeCreated()
        {
            if(cameraService.IsNotNull())
            {
                while (cameraService.MainLogicCamera.IsNull())
                {
                    yield return CoroutineUtils.WaitForTheNextFrame();
                }
            }

            if (pipoCameraService.IsNotNull())
            {
                while (pipoCameraService.PICamera.IsNull())
                {
                    yield return CoroutineUtils.WaitForTheNextFrame();
                }
            }
            
            ForceUpdate();
        }

        /// <summary>
        /// Stops the pending coroutines registered for this manager first, so an earlier wait or
        /// delayed registration is dropped, then treats each available logic camera as a
        /// driving-pivot change.
        /// </summary>
        void ForceUpdate()
        {
            this.coroutineService.StopAllCoroutines(this);
           

            if (cameraService.IsNotNull())
            {
                OnPivotChanged(cameraService.MainLogicCamera, null, AWSCamera.PIVOT_TYPE.DRIVING);
            }

            if (pipoCameraService.IsNotNull())
            {
                OnPivotChanged(pipoCameraService.POLogicCamera, null, AWSCamera.PIVOT_TYPE.DRIVING);
            }
        }

        

        /// <summary>
        /// pivot and type are ignored; only the logic camera decides which cameras get registered.
        /// </summary>
        void OnPivotChanged(ILogicCamera logicCamera, AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type)
        {
            this.coroutineService.StartCoroutine(this, SetCullingGroups(logicCamera));
        }

        /// <summary>
        /// Both systems are cleared at once, but cameras are registered again only after 1.25
        /// seconds and only if the logic camera has a GameObject; a null camera leaves both systems
        /// cleared.
        /// </summary>
        IEnumerator<float> SetCullingGroups(ILogicCamera logicCamera)
        {
            treeSystem.ClearSystem(true);
            snowSystem.ClearSystemPivotChanged();
            yield return CoroutineUtils.WaitForSeconds(1.25f);

            if (logicCamera != null && logicCamera.CameraGameObject != null)
            {
                // Only active cameras are found because includeInactive defaults to false; a
                // camera on the root object itself is included.
                _cameras = logicCamera.CameraGameObject.GetComponentsInChildren<Camera>();

                if (_cameras.Length != 0)
                {
                    SetCullingGroups(_cameras);
                }

                // Asks the coroutine service to stop all coroutines registered for this manager
                // once the cameras are assigned.
                coroutineService.StopAllCoroutines(this);
            }
        }

        /// <summary>
        /// Routes each camera by its culling mask: a camera that renders G_Vegetation goes to the
        /// tree system, one that renders Water goes to the snow system, and one that renders both
        /// goes to each. Example: a mask with only Water set registers with the snow system alone.
        /// </summary>
        void SetCullingGroups(Camera[] cameras)
        {
            foreach (var camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("G_Vegetation")))
                {
                    treeSystem.SetCullingGroupForCamera(camera);
                }
            }
            
            foreach (var camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("Water")))
                {
                    snowSystem.SetCullingGroupForCamera(camera);
                }
            }
        }

        /// <summary>
        /// Same layer routing as SetCullingGroups, but into the systems' rearview slots.
        /// </summary>
        void SetCullingGroupsRearviews(Camera[] cameras)
        {
            foreach (var camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("G_Vegetation")))
                {
                    treeSystem.SetCullingGroupForRearview(camera);
                }
            }
            
            foreach (var camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("Water")))
                {
                    snowSystem.SetCullingGroupForRearview(camera);
                }
            }
        }

        /// <summary>
        /// No layer test here: every camera passed in is registered with the snow system only.
        /// </summary>
        void SetCullingGroupsAdditional(Camera[] cameras)
        {
            foreach (var camera in cameras)
            {
                snowSystem.SetCullingGroupForAdditional(camera);
            }
        }

        /// <summary>
        /// Get a list of all current deformable surfaces
        /// </summary>
        public List<DeformableSurface> CurrentDeformableSurfaces()
        {
            // Returns the live list itself, so callers see later spawns and removals and see it
            // emptied by FinalizeInExercise.
            return selfSavedDeformableSurfaces;
        }

        private void AddDeformableSurface(DeformableSurface deformableSurface)
        {
            selfSavedDeformableSurfaces.Add(deformableSurface);
            OnDeformableSurfaceSpawn?.Invoke(deformableSurface);
        }

        private void RemoveDeformableSurface(DeformableSurface deformableSurface)
        {
            // List.Remove drops only the first matching entry and does nothing if none matches;
            // the destroy event fires either way.
            selfSavedDeformableSurfaces.Remove(deformableSurface);
            OnDeformableSurfaceDestroy?.Invoke(deformableSurface);
        }

        /// <summary>
        /// Called by the orchestrator for each scene: it registers rearview cameras, hooks the
        /// deformable-surface camera in instructor mode, then forces the logic cameras to be
        /// registered again.
        /// </summary>
        public void InitializeInScene()
        {
            // Takes the Camera on the same object as each RearviewCameras component; GetComponent
            // yields null where there is none.
            _rearviewsCameras = UnityEngine.Object.FindObjectsOfType<RearviewCameras>()
                .Select(r => r.GetComponent<Camera>()).ToArray();
            
            SetCullingGroupsRearviews(_rearviewsCameras);

            
            if (_simulatorModes.IsInstructorMode() &&
                _environmentComponents.DeformableSurfaceEnvironment.IsNotNull())
                {
                    // The additional camera is picked up only when the environment signals
                    // readiness.
                    _environmentComponents.DeformableSurfaceEnvironment.OnDSReady += this.OnDSReady;
                }

            ForceUpdate();
        }

        private void OnDSReady()
        {
            if (_environmentComponents.DeformableSurfaceEnvironment.IsNotNull())
            {
                _additionalCameras = new[]
                {
                    _environmentComponents.DeformableSurfaceEnvironment.AdditionalCamera
                };
                SetCullingGroupsAdditional(_additionalCameras);
            }
        }

        /// <summary>
        /// Undoes the work of Init and InitializeInScene in turn: event hooks, surface list, snow
        /// system, camera arrays and pivot subscription, then the host GameObject.
        /// </summary>
        public void FinalizeInExercise()
        {

            vehicleService.OnCompletedSpawn -= ForceUpdate;

            snowSystem.OnSpawn -= AddDeformableSurface;
            snowSystem.OnDestroy -= RemoveDeformableSurface;

            if (_simulatorModes.IsInstructorMode() && _environmentComponents.DeformableSurfaceEnvironment.IsNotNull())
            {
                _environmentComponents.DeformableSurfaceEnvironment.OnDSReady -= this.OnDSReady;
            }
            
            selfSavedDeformableSurfaces.Clear();
            snowSystem.Close();
            Array.Clear(_rearviewsCameras, 0, _rearviewsCameras.Length);
            _rearviewsCameras = null;

            if (_additionalCameras.IsNotNull())
            {
                Array.Clear(_additionalCameras, 0, _additionalCameras.Length);
                _additionalCameras = null;
            }
                

            if (pipoCameraService.IsNotNull())
            {
                pipoCameraService.OnCameraPivotChanged -= OnPivotChanged;
            }

            if (pipoCameraService.IsNull() && cameraService.IsNotNull())
            {
                cameraService.OnCameraPivotChanged -= OnPivotChanged;
            }
           
            //Destroy culling reference objects:
            UnityEngine.Object.Destroy(manager);
        }

        /// <summary>
        /// Registers this instance for both orchestrator callbacks; Init calls it.
        /// </summary>
        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInExercise(this);
        }

    }
}

/*
 * Debug camera service that takes over the scene's vehicle camera. InitializeInScene points the
 * required VPCameraController at the main vehicle's model and attaches its driver to a child named
 * "Camera Pivot". It then removes every other VPCameraController and deactivates every other
 * camera, and only after that marks itself ready and raises OnServiceReady. The remaining camera
 * API (pivots, behaviours, breathalyzer and tiredness levels, layers, passenger camera) has empty
 * bodies or returns null.
 */
using System.Linq;
using Rewired;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using UnityEngine.XR;
using VehicleDynamics;
using Zenject;
using Perception;

namespace TellaDor.Services
{
    /// <summary>
    /// RequireComponent makes Unity add a VPCameraController alongside this component, so the
    /// GetComponent call in InitializeInScene finds one.
    /// </summary>
    [RequireComponent(typeof(VehiclePhysics.VPCameraController))]
    public class DebugCameraService : MonoBehaviour, IAWSCameraService
    {
        private VehiclePhysics.VPCameraController cameraController;

        [Inject] private IVehicleService vehicleService;
        
        public string ServiceName => "DebugCameraService";

        public GameObject CurrentPivot { get; private set; }

        public ILogicCamera MainLogicCamera { get; private set; }

        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;

        /// <summary>
        /// Handlers added here are discarded, so this service never notifies anyone of a failure.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Order matters: the controller has to be fetched and retargeted before the cleanup steps,
        /// because both of them compare against this controller and its GameObject to decide what
        /// to keep.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            cameraController = GetComponent<VehiclePhysics.VPCameraController>();

            var mainVehicle = FindMainVehicle();
            cameraController.target = mainVehicle;
            // If no transform named "Camera Pivot" exists under the vehicle, the lookup returns
            // null and that null becomes the driver's attach target.
            cameraController.driver.attachTarget = FindCameraPivot("Camera Pivot", cameraController.target);

            DestroyOtherCameraController();
            DeactivateOtherCameras();

            IsServiceReady = true;
            if (OnServiceReady.IsNotNull())
                OnServiceReady(this);
        }

        private Transform FindMainVehicle()
        {
            return vehicleService.MainVehicle.Model3D.transform;
        }

        private Transform FindCameraPivot(string cameraPivotName, Transform vehicleParent)
        {
            // GetComponentsInChildren includes the parent transform itself, so the vehicle root is
            // also tested against the name.
            var vehicleTransforms = vehicleParent.GetComponentsInChildren<Transform>();
            // The first transform whose name matches exactly is used, so with duplicate names only
            // the earliest in hierarchy order counts.
            return vehicleTransforms.FirstOrDefault(t => t.name == cameraPivotName);
        }

        private void DestroyOtherCameraController()
        {
            var vpCameraControllers = FindObjectsOfType<VehiclePhysics.VPCameraController>();

            // The whole GameObject of each other controller is destroyed, not just the component.
            // Unity carries out Destroy at the end of the frame.
            vpCameraControllers
                .Where(controller => controller != cameraController)
                .ToList()
                .ForEach(controller => Destroy(controller.gameObject));

            // The count logged is the length of the full search result, which includes this
            // service's own controller.
            Debug.LogWarning($"{vpCameraControllers.Length} cameras has been destroyed by {nameof(DebugCameraService)}");
        }

        private void DeactivateOtherCameras()
        {
            // With this overload, FindObjectsOfType returns only active objects, so cameras that
            // are already inactive are left alone.
            var cameras = FindObjectsOfType<Camera>();
            // Every camera on a GameObject other than the controller's own is switched off by
            // deactivating its entire GameObject, along with anything else attached to it.
            cameras
                .Where(camera => camera.gameObject != cameraController.gameObject)
                .ToList()
                .ForEach(camera => camera.gameObject.SetActive(false));
        }

        public void FinalizeInScene()
        {
        }

        public void OnExerciseEndInScene()
        {
        }

        public Transform MainCamera { get; private set; }

        public void ChangeToCameraAndPivot(int posCamera, PIVOT_TYPE pivotType)
        {
        }

        public void SetCamera(PIVOT_TYPE pivotType)
        {
        }

        public void SetCamera(PIVOT_TYPE pivotType, int position)
        {
        }

        public void SetDrivingCamera()
        {
        }

        public void RequestConfiguration()
        {
        }

        /// <summary>
        /// The debug camera has no pivots of its own to cycle through.
        /// </summary>
        public TellaDor.Services.AWSCamera.Pivot NextPivot(PIVOT_TYPE pType)
        {
            return null;
        }

        public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, TellaDor.Services.AWSCamera.Pivot pivot)
        {
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, TellaDor.Services.AWSCamera.Pivot pivot)
        {
        }

        public event CameraPivotChanged OnCameraPivotChanged;

        public void EnableCameras(bool enable)
        {
        }

        public void EnableCamerasWithLayer(bool enable, string layer)
        {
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

        public event LogicCameraCreated OnCameraCreated;

        /// <summary>
        /// VR is reported from device presence alone, independent of the camera setup above.
        /// </summary>
        public bool IsVR()
        {
            return XRUtils.DeviceIsPresent();
        }

        public CameraPerceptionController PerceptionController => null;

        public event CeilingChanged OnCeilingChanged;

        public void EnablePassengerCamera(bool enable)
        {
        }

        public Collider CameraCollider => null;
    }
}

using TellaDor.Services.AWSCamera;
using TellaDor.Services.ProductService;
using TellaDor.Services.SceneryService;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Camera service of the instructor station, with two views: the instructor's (PI) and the
    /// operator's (PO). Pivots come from the instructor's own scene (local) and from the objects
    /// the simulator spawns over the network (remote, such as the student's vehicle). Each view
    /// can follow a driving, external, scene, traffic or free camera; every switch says on which
    /// view it applies, and with clone view on the operator's view repeats the instructor's.
    /// </summary>
    public class AWSPIPOCameraService : AWSCameraService, IAWSPIPOCameraService
    {
        const string logTag = "AWSPIPOCameraService";

        public override string ServiceName => "TellaDor.Services.AWSPIPOCameraService";

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public override event LogicCameraCreated OnCameraCreated;
        public event CloneViewChanged OnCloneViewChanged;

        protected LogicCamera poCamera;

        /// <summary>
        /// The render settings the views were built with, restored when they go back to driving.
        /// </summary>
        private LogicCameraSetting drivingSettingPI;
        private LogicCameraSetting drivingSettingPO;
        private bool cloneView;

        public Transform PICamera => mainCamera != null ? mainCamera.transform : null;
        public ILogicCamera PILogicCamera => mainCamera;
        public Transform POCamera => poCamera != null ? poCamera.transform : null;
        public ILogicCamera POLogicCamera => poCamera;

        public bool CloneView
        {
            get { return cloneView; }
            set
            {
                cloneView = value;
                if (cloneView)
                    ChangePOViewToPI();
                OnCloneViewChanged?.Invoke(cloneView);
            }
        }

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure and returns before reading settings or subscribing
            // to creation events.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, $"Service {ServiceName} has been instanced twice");
                return;
            }

            CameraSceneryScenerySetting = _configuration.GetSetting<CameraScenerySetting>();
            LogicCamerasConfigurableSetting = _configuration.GetSetting<LogicCamerasConfigurableSetting>();
            _camParams = new CamParams(exerciseConfiguration);

            // The configured external settings are written after InitializeSettingsAndBehaviours,
            // so they replace any entry it made for the same keys.
            InitializeSettingsAndBehaviours();
            if (LogicCamerasConfigurableSetting != null)
            {
                if (LogicCamerasConfigurableSetting.PICameraSetting != null)
                    settingsByType[LOGIC_CAMERAS.PI_EXTERNAL] = LogicCamerasConfigurableSetting.PICameraSetting;
                if (LogicCamerasConfigurableSetting.POCameraSetting != null)
                    settingsByType[LOGIC_CAMERAS.PO_EXTERNAL] = LogicCamerasConfigurableSetting.POCameraSetting;
            }

            // Local pivots come from the scene now. Remote ones arrive later through
            // HandleOnNetGameObjectCreation.
            RegisterScenePivots();
            if (_creationService != null)
            {
                _creationService.OnGameObjectCreation += HandleOnGameObjectCreation;
                _creationService.OnNetGameObjectCreation += HandleOnNetGameObjectCreation;
            }

            // The views are built, and the service reports ready, only once a driving pivot
            // exists.
            StartCoroutine(WaitForDrivingPivot());
        }

        public override void FinalizeInScene()
        {
            if (_creationService != null)
                _creationService.OnNetGameObjectCreation -= HandleOnNetGameObjectCreation;
            base.FinalizeInScene();
        }

        private void HandleOnNetGameObjectCreation(GameObject obj)
        {
            AddPivots(obj, true);
        }

        /// <summary>
        /// Waits for a driving pivot (the student's vehicle, or a local one), then builds both
        /// views.
        /// </summary>
        private IEnumerator WaitForDrivingPivot()
        {
            // Either a remote or a local driving pivot ends the wait. Polling runs every half
            // second with no time limit.
            while (_pivotHandler.GetPivotsByType(PIVOT_SOURCE.REMOTE, PIVOT_TYPE.DRIVING) == null
                   && _pivotHandler.GetPivotsByType(PIVOT_SOURCE.LOCAL, PIVOT_TYPE.DRIVING) == null)
            {
                yield return new WaitForSeconds(0.5f);
            }
            CreateDrivingCamera();
            StartCeilingCheck();
            OnCameraCreated?.Invoke();

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public override void CreateDrivingCamera()
        {
            // Setting falls back to the driving setting when no entry exists for the view's type.
            mainCamera = (LogicCamera)_cameraSystem.CreateCamera(Setting(LOGIC_CAMERAS.PI), _camParams);
            poCamera = (LogicCamera)_cameraSystem.CreateCamera(Setting(LOGIC_CAMERAS.PO), _camParams);

            // The student's remote driving pivot is preferred. A local one is used only when no
            // remote one exists.
            PIVOT_SOURCE source = _pivotHandler.GetPivotsByType(PIVOT_SOURCE.REMOTE, PIVOT_TYPE.DRIVING) != null ? PIVOT_SOURCE.REMOTE : PIVOT_SOURCE.LOCAL;
            Pivot pivot = NextPivot(source, PIVOT_TYPE.DRIVING, APPLY_ON_CAMERA.BOTH);
            if (pivot != null)
            {
                ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);
                ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);
            }

            // The instanced cameras are enabled even when no driving pivot was found for the
            // views.
            mainCamera.EnableInstancedCameras(true);
            poCamera.EnableInstancedCameras(true);
        }

        #region Camera switches
        public void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            NextCamera(PIVOT_SOURCE.REMOTE, PIVOT_TYPE.EXTERNAL, applyOnCamera);
        }

        public void NextLocalExternalCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            NextCamera(PIVOT_SOURCE.LOCAL, PIVOT_TYPE.EXTERNAL, applyOnCamera);
        }

        public void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            ChangeToDrivingCamera(PIVOT_SOURCE.REMOTE, applyOnCamera);
        }

        public virtual void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            ChangeToDrivingCamera(PIVOT_SOURCE.LOCAL, applyOnCamera);
        }

        /// <summary>
        /// A free camera around the target (or the last spawned free-camera target when none is
        /// given).
        /// </summary>
        public void ActivateFreeCamera(APPLY_ON_CAMERA applyOnCamera, GameObject target)
        {
            // An explicit target wins over freeCameraTarget. With neither, a warning is logged and
            // both views stay as they are.
            GameObject freeTarget = target != null ? target : freeCameraTarget;
            if (freeTarget == null)
            {
                Debug.LogWarning($"{logTag} No target for the free camera");
                return;
            }
            // The free camera uses the external render settings.
            SetExternalCameraRenderMode(applyOnCamera);
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
                ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.FREE, freeTarget, null, PIVOT_TYPE.EXTERNAL);
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
                ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.FREE, freeTarget, null, PIVOT_TYPE.EXTERNAL);
        }

        /// <summary>
        /// The operator's view takes the instructor's render setting, pivot and behaviour.
        /// </summary>
        public void ChangePOViewToPI()
        {
            if (mainCamera == null || poCamera == null)
                return;
            // The render mode is copied only when it differs, so an already matching PO view is
            // not re-rendered.
            if (mainCamera.Setting != null && mainCamera.Setting != poCamera.Setting)
                _cameraSystem.ChangeRenderMode(poCamera, mainCamera.Setting);
            ICameraBehaviourData behaviour = mainCamera.CurrentBehaviour;
            if (behaviour == null)
                return;
            // The PO view is given behaviour.Copy(), not the PI view's own behaviour object.
            ICameraBehaviourData copy = behaviour.Copy();
            // The pivot is changed only if it carries info for the pivot type. Otherwise the
            // behaviour is applied on the PO view's current pivot.
            if (copy.Pivot != null && copy.Pivot.GetPivotTypeInfo(copy.PivotType) != null)
                _cameraSystem.ChangePivot(poCamera, copy.Pivot, copy.PivotType);
            _cameraSystem.ChangeBehaviour(poCamera, copy);
            // Raised for the PO view even when the pivot did not change.
            RaiseCameraPivotChanged(poCamera, copy.Pivot, copy.PivotType);
        }

        /// <summary>
        /// Applies the camera chosen on the instructor's panel. The student's camera shows the
        /// simulator's (remote) pivots, else the instructor's own (local) ones.
        /// </summary>
        public void UpdateCameras(CAMERA_TYPES optionSelected, APPLY_ON_CAMERA ac, bool showStudentCamera)
        {
            PIVOT_SOURCE source = showStudentCamera ? PIVOT_SOURCE.REMOTE : PIVOT_SOURCE.LOCAL;
            switch (optionSelected)
            {
                case CAMERA_TYPES.DRIVING_CAMERA:
                    ChangeToDrivingCamera(source, ac);
                    break;
                case CAMERA_TYPES.EXTERNAL_CAMERA:
                    NextCamera(source, PIVOT_TYPE.EXTERNAL, ac);
                    break;
                case CAMERA_TYPES.SCENERY_CAMERA:
                // Scenery and cinematic cameras both cycle through SCENE pivots.
                case CAMERA_TYPES.CINEMATIC_CAMERA:
                    NextCamera(source, PIVOT_TYPE.SCENE, ac);
                    break;
                case CAMERA_TYPES.TRAFFIC_CAMERA:
                    NextCamera(source, PIVOT_TYPE.TRAFFIC, ac);
                    break;
                case CAMERA_TYPES.FREE_CAMERA:
                    // The free camera always uses freeCameraTarget, whatever the source.
                    ActivateFreeCamera(ac, freeCameraTarget);
                    break;
            }
            // A switch aimed at BOTH has already moved the PO view, and one aimed at the PO view
            // alone is left in place. Only PI-only switches are mirrored.
            if (cloneView && ac == APPLY_ON_CAMERA.PI_CAMERA)
                ChangePOViewToPI();
        }

        private void ChangeToDrivingCamera(PIVOT_SOURCE source, APPLY_ON_CAMERA applyOnCamera)
        {
            // The pivot is always picked for the PI view, so both views get the same driving pivot
            // whatever applyOnCamera says.
            Pivot pivot = NextPivot(source, PIVOT_TYPE.DRIVING, APPLY_ON_CAMERA.PI_CAMERA);
            // Without a driving pivot for this source, neither the render modes nor the cameras
            // change.
            if (pivot == null)
                return;
            SetDrivingCameraRenderMode(applyOnCamera);
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
                ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
                ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot, PIVOT_TYPE.DRIVING);
        }

        private void NextCamera(PIVOT_SOURCE source, PIVOT_TYPE type, APPLY_ON_CAMERA applyOnCamera)
        {
            // When the source has no pivots of this type, a warning is logged and both views are
            // left untouched.
            if (_pivotHandler.GetPivotsByType(source, type) == null)
            {
                Debug.LogWarning($"{logTag} No {source} pivot of type {type}");
                return;
            }
            _pivotHandler.NextPivot(source, type, applyOnCamera, out List<Pivot> pivots);
            SetExternalCameraRenderMode(applyOnCamera);
            CAMERA_BEHAVIOUR behaviour = BehaviourFor(type);
            // pivots is indexed by APPLY_ON_CAMERA cast to int, so PI_CAMERA and PO_CAMERA must be
            // valid indexes into it.
            Pivot piPivot = pivots[(int)APPLY_ON_CAMERA.PI_CAMERA];
            Pivot poPivot = pivots[(int)APPLY_ON_CAMERA.PO_CAMERA];
            if (piPivot != null && ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
                ChangeBehaviour(mainCamera, behaviour, TargetOf(piPivot), piPivot, type);
            if (poPivot != null && ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
                ChangeBehaviour(poCamera, behaviour, TargetOf(poPivot), poPivot, type);
        }
        #endregion

        #region Render modes
        protected void SetDrivingCameraRenderMode(APPLY_ON_CAMERA applyOnCamera)
        {
            // The creation settings must be recorded before any render change. Otherwise the first
            // switch to an external camera would store the external setting as the driving one.
            RememberDrivingSettings();
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
                ChangeRenderMode(mainCamera, drivingSettingPI);
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
                ChangeRenderMode(poCamera, drivingSettingPO);
        }

        protected void SetExternalCameraRenderMode(APPLY_ON_CAMERA applyOnCamera)
        {
            RememberDrivingSettings();
            // Without a configured external setting, that view keeps its current render mode.
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA) && settingsByType.TryGetValue(LOGIC_CAMERAS.PI_EXTERNAL, out var pi))
                ChangeRenderMode(mainCamera, pi);
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA) && settingsByType.TryGetValue(LOGIC_CAMERAS.PO_EXTERNAL, out var po))
                ChangeRenderMode(poCamera, po);
        }

        /// <summary>
        /// The settings the views were created with are their driving settings.
        /// </summary>
        private void RememberDrivingSettings()
        {
            // Recorded only once. DestroyCameras clears both, so the next views record their own.
            if (drivingSettingPI == null && mainCamera != null)
                drivingSettingPI = mainCamera.Setting;
            if (drivingSettingPO == null && poCamera != null)
                drivingSettingPO = poCamera.Setting;
        }

        private void ChangeRenderMode(LogicCamera camera, LogicCameraSetting setting)
        {
            // Skipped when the view already uses this setting.
            if (camera != null && setting != null && camera.Setting != setting)
                _cameraSystem.ChangeRenderMode(camera, setting);
        }

        private LogicCameraSetting Setting(LOGIC_CAMERAS type)
        {
            if (settingsByType.TryGetValue(type, out var setting))
                return setting;
            return DrivingSetting();
        }

        /// <summary>
        /// Whether a switch aimed at applyOnCamera affects the given view.
        /// </summary>
        protected static bool ApplyOnContains(APPLY_ON_CAMERA applyOnCamera, APPLY_ON_CAMERA view)
        {
            // BOTH matches either view. PI_CAMERA never matches the PO view, and the reverse also
            // holds.
            return applyOnCamera == view || applyOnCamera == APPLY_ON_CAMERA.BOTH;
        }
        #endregion

        public override void EnableCameras(bool enable)
        {
            base.EnableCameras(enable);
            if (poCamera != null)
                poCamera.EnableInstancedCameras(enable);
        }

        public override void EnableCamerasWithLayer(bool enable, string layer)
        {
            base.EnableCamerasWithLayer(enable, layer);
            EnableCamerasWithLayer(poCamera, enable, layer);
        }

        protected override void DestroyCameras()
        {
            base.DestroyCameras();
            if (poCamera != null)
                Destroy(poCamera.gameObject);
            poCamera = null;
            // Cleared so the settings of the next cameras built become the new driving settings.
            drivingSettingPI = null;
            drivingSettingPO = null;
        }
    }
}

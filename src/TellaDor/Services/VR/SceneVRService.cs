/*
 * Prepares VR for each scene. When a device is present, it can attach a Leap Motion rig to the
 * main camera, it anchors the debug objects to that camera, and it loads the calibration for the
 * exercise's vehicle type. Readiness is announced at once or, when auto-calibration is configured,
 * only after the user accepts a popup that recenters tracking. OnExerciseEndInScene detaches the
 * debug anchor, and FinalizeInScene releases the rig and the Leap controller.
 */
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace TellaDor.Services.VR
{
    public class SceneVRService : ISceneVRService
    {
        [Inject] private IGlobalVRService globalVrService;
        [Inject] private IAWSCameraService cameraService;
        [Inject] private IContextService _contextService;
        [Inject] private IGUIService _guiService;
        [Inject] private IConfiguration _configuration;
        PopUpData _pdata;

        public string ServiceName { get; private set; }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public GameObject FingerIndexRef { get; set; }

        private UnityEngine.GameObject leapRig;
        /// <summary>
        /// Created with the service; FinalizeInScene stops and disposes it and then sets the field
        /// to null.
        /// </summary>
        private Leap.Controller checkLeapController = new Leap.Controller();
        

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (globalVrService.IsVR())
            {
                if (globalVrService.UsesLeapMotion())
                {
                    SpawnLeapMotionRig();
                }

                globalVrService.SetDebugCenter(cameraService.MainCamera);
                
                // A VEHICLE_TYPE parameter selects that vehicle's calibration file; otherwise the
                // shared file is loaded.
                if (_contextService.ModifiedExerciseParameteres.TryGetValue("VEHICLE_TYPE", out var vehicleType))
                {
                    globalVrService.LoadCalibration(vehicleType);
                }
                else
                {
                    globalVrService.LoadCalibration();
                }

                
                var showFascia = false;
                if (_configuration.TryGetValue("Configuration_Autocalibrate_VR", out int iAutocalibrate))
                {
                    showFascia = iAutocalibrate != 0 ? true : false;
                }                
                // Auto-calibration defers readiness to OnAcceptPopup, so nothing is raised here.
                if(showFascia)
                {
                    ShowAutoCalibrationPopup();
                    return;
                }

                IsServiceReady = true;
                // Without subscribers, readiness is still recorded through IsServiceReady.
                if ( (ObjectUtil.IsNotNull(OnServiceReady)) )
            {
                    OnServiceReady(this);
                    return;
                }
            }
            else
            {
                // Without a VR device no rig, calibration or popup is involved, and the service is
                // ready at once.
                IsServiceReady = true;
                if ((ObjectUtil.IsNotNull(OnServiceReady)))
                {
                    OnServiceReady(this);
                }
            }
        }

        public void FinalizeInScene()
        {
            if (leapRig != null)
            {
                GameObject.Destroy(leapRig);
            }

            checkLeapController.ClearPolicy(global::Leap.Controller.PolicyFlag.OPTIMIZE_HMD);
            checkLeapController.StopConnection();
            checkLeapController.Dispose();
            checkLeapController = null;
        }

        public void OnExerciseEndInScene()
        {
            if (!globalVrService.IsVR())
            {
                return;
            }
            // With GlobalVRService, a null center returns the debug object to the tracked-devices
            // root and hides it.
            globalVrService.SetDebugCenter(null);
        }

        private void SpawnLeapMotionRig()
        {
            // An existing rig is reused; in either case it is re-parented under the main camera
            // with its local transform reset.
            if (ObjectUtil.IsNull(leapRig))
            {
                leapRig = GameObject.Instantiate(Resources.Load<GameObject>("LeapRig"));
            }
           
            leapRig.transform.parent = cameraService.MainCamera;
            leapRig.transform.ResetLocalTransform();
            var indexRef = leapRig.transform.GetComponent<HDES_LeapRig>()?.fingerIndex;
            // When the rig has no HDES_LeapRig or that component has no finger index,
            // FingerIndexRef keeps its previous value.
            if (indexRef != null)
            {
                FingerIndexRef = indexRef.gameObject;
            }
        }

        private void ResetHeadPosition()
        {
            // Recentering and switching to a stationary tracking space run together when the user
            // accepts the calibration popup.
            InputTracking.Recenter();
            XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
        }
        
        void ShowAutoCalibrationPopup()
        {           
            // The popup offers only an accept button and reports back through OnAcceptPopup; the
            // data object is kept in _pdata.
            _pdata = ScriptableObject.CreateInstance<PopUpData>();
            _pdata.title = "locution_2024";
            _pdata.message = "locution_2025";
            _pdata.hideScreenOnShow = false;
            _pdata.buttons = HUD_PopupButtonsIndentificator.ACCEPT_ONLY;
            _guiService.ShowPopup(_pdata, "DefaultBlockPopupPrefab", OnAcceptPopup, POPUP_CLOSE_MODE.ALL);
        }


        bool OnAcceptPopup(string arg)
        {
            ResetHeadPosition();

            IsServiceReady = true;
            if ((ObjectUtil.IsNotNull(OnServiceReady)))
            {
                OnServiceReady(this);
            }

            return true;
        }
    }
}

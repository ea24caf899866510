/*
 * Runs a minimap panel: a GPS camera follows a vehicle, the player icon turns with the vehicle's
 * heading, and two buttons zoom the view. In replay mode the target is the first replay graphic
 * vehicle. Otherwise it is the remote vehicle's graphic, and setup waits for the vehicle service's
 * ready event if the service is not ready yet. Zoom moves scaleValue between 0 and 1 and maps it
 * through an exponential curve onto the camera's orthographic size, which passes through 4, 20 and
 * 100.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using minimap;

namespace TellaDor.HUD
{
    public class HCOM_PI_GPSPanel : AbstractHComponent
    {
        /// <summary>
        /// Position on the zoom curve. The start value 0.5 gives exactly MID_CAMERA_HEIGHT,
        /// matching the height set in ConfigZoomButtons.
        /// </summary>
        private float scaleValue = 0.5f;

        [Inject] private IConfiguration _configuration;
        [Inject] private IVehicleService _vehicleService;
        [Inject] protected ISimulatorModes _simulatorModes;
        [Inject(Optional = true)] protected ISceneReplayService _sceneReplayService;

        private HDES_PI_GPSPanel _descriptor;
        private Transform _target;
        private Transform _replayTarget;

        private float _cameraHeight;
        private float _curveModA;
        private float _curveModB;
        private float _curveModC;
        private const int MID_CAMERA_HEIGHT = 20;
        private const int MIN_CAMERA_HEIGHT = 4;
        private const int MAX_CAMERA_HEIGHT = 100;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = descriptor as HDES_PI_GPSPanel;
            if (_simulatorModes.Mode == Mode.Replay)
            {
                SetGraphicVehicle(_sceneReplayService.GraphicVehicles[0]);
                ConfigGPSCamera();
            }
            else if (_vehicleService.IsServiceReady)
            {
                _target = _vehicleService.RemoteMotorVehicle.GraphicVehicle.transform;
                ConfigGPSCamera();
            }
            else
            {
                _vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
            ConfigZoomButtons();
        }

        public override void ShowComponent(object screenData)
        {
            // Full-stretch anchors with zero size and offset make the panel fill its parent. This
            // is reapplied on every show.
            _descriptor.gpsRootPanel.anchorMax = Vector2.one;
            _descriptor.gpsRootPanel.anchorMin = Vector2.zero;
            _descriptor.gpsRootPanel.sizeDelta = Vector2.zero;
            _descriptor.gpsRootPanel.localPosition = Vector3.zero;
            _descriptor.gpsRootPanel.localScale = Vector3.one;
            _descriptor.gpsRootPanel.anchoredPosition = Vector2.zero;
        }

        private void LateUpdate()
        {
            // Unity's bool conversion treats destroyed transforms as false as well as null ones.
            if (!_target && !_replayTarget)
            {
                return;
            }

            // The live target takes precedence over the replay target when both are set.
            var yRotation = _target ? _target.eulerAngles.y * -1 : _replayTarget.eulerAngles.y * -1;
            _descriptor.playerIcon.transform.rotation = Quaternion.Euler(0, 0, yRotation);
        }

        private void OnDestroy()
        {
            _descriptor.zoomOut.onClick.RemoveAllListeners();
            _descriptor.zoomIn.onClick.RemoveAllListeners();
        }

        public void SetGraphicVehicle(GameObject vehicle)
        {
            _replayTarget = vehicle.transform;
        }

        private void OnVehicleServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= OnVehicleServiceReady;

            _target = _vehicleService.RemoteMotorVehicle.GraphicVehicle.transform;

            ConfigGPSCamera();
        }

        private void ConfigGPSCamera()
        {
            _descriptor.gpsCamera.cullingMask = (int)_configuration.GetSetting<TellaDor.Services.SceneryService.MinimapSetting>().MinimapLayers;
            // Picks the target by mode, so replay follows _replayTarget even if _target was never
            // set.
            _descriptor.gpsCamera.GetComponent<JALTALORSmoothFollow>().Target = _simulatorModes.Mode != Mode.Replay ? _target : _replayTarget;
        }

        private void ConfigZoomButtons()
        {
            _cameraHeight = MID_CAMERA_HEIGHT;
            SetRangeValues();
            _descriptor.gpsCamera.orthographicSize = _cameraHeight;
            _descriptor.zoomIn.onClick.AddListener(OnZoomInClick);
            _descriptor.zoomOut.onClick.AddListener(OnZoomOutClick);
        }

        private void SetRangeValues()
        {
            // With the constants 4, 20 and 100, A = (400 - 400) / 64 = 0, B = 256 / 64 = 4 and C =
            // 2·ln(80 / 16) = 2·ln 5. The height is therefore 4·25^scale, which gives 4 at 0, 20
            // at 0.5 and 100 at 1.
            _curveModA = (MIN_CAMERA_HEIGHT * MAX_CAMERA_HEIGHT - Mathf.Pow(MID_CAMERA_HEIGHT, 2)) / (MIN_CAMERA_HEIGHT + MAX_CAMERA_HEIGHT - 2 * MID_CAMERA_HEIGHT);
            _curveModB = Mathf.Pow(MID_CAMERA_HEIGHT - MIN_CAMERA_HEIGHT, 2) / (MIN_CAMERA_HEIGHT + MAX_CAMERA_HEIGHT - 2 * MID_CAMERA_HEIGHT);
            _curveModC = 2 * Mathf.Log((float)(MAX_CAMERA_HEIGHT - MID_CAMERA_HEIGHT) / (MID_CAMERA_HEIGHT - MIN_CAMERA_HEIGHT));
        }

        private void OnZoomOutClick()
        {
            ChangeCameraHeight(false);
        }

        private void OnZoomInClick()
        {
            ChangeCameraHeight(true);
        }

        private void ChangeCameraHeight(bool isZoomIn)
        {
            if (isZoomIn)
            {
                scaleValue -= 0.1f;
            }
            else
            {
                scaleValue += 0.1f;
            }
            // The clamp keeps the curve inside 4 to 100. Zoom in lowers scaleValue, giving a
            // smaller orthographic size. For example, 0.4 gives 4·25^0.4, about 14.5.
            scaleValue = Mathf.Clamp(scaleValue, 0f, 1f);
            _cameraHeight = _curveModA + _curveModB * Mathf.Exp(_curveModC * scaleValue);
            _descriptor.gpsCamera.orthographicSize = _cameraHeight;
        }
    }
}

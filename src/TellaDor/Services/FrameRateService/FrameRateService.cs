/*
 * Renders registered rearview cameras by hand, at rates chosen from the measured frame rate.
 * FPSCounter counts frames over half-second real-time windows and can show the current, minimum,
 * maximum and average values on screen when an input action toggles it. FrameRateService takes
 * cameras through SubscribeCamera, disables them and puts each in one of four priority lists. One
 * coroutine per list calls Render and then waits an interval that Update picks from CurrentFps on
 * every frame. The two lower lists only render while the main vehicle is at or below a speed
 * limit, and Update restarts their loops when the vehicle slows again. Environment configuration
 * changes and cargo load changes each trigger one delayed render of every list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.VR;
using UnityEngine;

namespace TellaDor.Services.FrameRateService
{
    /// <summary>
    /// Update measures from the first frame. The toggle only works once Initialize has received the
    /// input service.
    /// </summary>
    public class FPSCounter : MonoBehaviour
    {
        /// <summary>
        /// Input action id whose button press flips _enabled.
        /// </summary>
        private const int actionFPSCounter = 458;
        /// <summary>
        /// While false, OnGUI draws nothing, but Update keeps measuring.
        /// </summary>
        public  bool      _enabled;

        private IInputService _inputService;
        
        public int CurrentFps { get; private set; }


        /// <summary>
        /// Window length in real-time seconds. CurrentFps is one window's frame count divided by
        /// this value.
        /// </summary>
        private const float FpsMeasurePeriod = 0.5f;
        private       int   _fpsAccumulator  = 0;
        private       float _fpsNextPeriod   = 0;
        private       float _maxFps          = 0;
        /// <summary>
        /// Starts at 100, so the first reading below 100 becomes the minimum, and a steady rate
        /// above 100 leaves it at 100.
        /// </summary>
        private       float _minFps          = 100;
        private       float _averageFps      = 0;
        private       int   _timesCalculate  = 0;
        private       int   _totalFps        = 0;

        /// <summary>
        /// Subscribes the toggle at once, or after the input service raises OnServiceReady if it is
        /// not ready yet. It then places the end of the first measurement window half a second from
        /// now.
        /// </summary>
        public void Initialize(IInputService inputService)
        {
            _inputService = inputService;
            if (_inputService.IsServiceReady)
            {
                _inputService.SubscribeButtonPressed(FPSCounterEnabled,
                   actionFPSCounter);
            }
            else
            {
                SubscribeToButton();
            }

            _fpsNextPeriod = Time.realtimeSinceStartup + FpsMeasurePeriod;
        }

        private void SubscribeToButton()
        {
            _inputService.OnServiceReady += InputServiceOnServiceReady;
        }

        /// <summary>
        /// Deferred subscription for the case where Initialize ran before the input service was
        /// ready.
        /// </summary>
        private void InputServiceOnServiceReady(IService service)
        {
            _inputService.SubscribeButtonPressed(FPSCounterEnabled,
               actionFPSCounter);
        }

        private void FPSCounterEnabled(InputEventData obj)
        {
            _enabled = !_enabled;
        }

        /// <summary>
        /// The null check covers a counter destroyed before Initialize ran. Both the button handler
        /// and the ready handler are removed, whichever path did the subscribing.
        /// </summary>
        private void OnDestroy()
        {
            if (_inputService != null)
            {
                _inputService.UnsubscribeButtonPressed(FPSCounterEnabled,
                   actionFPSCounter);
                _inputService.OnServiceReady -= InputServiceOnServiceReady;
            }
        }

        /// <summary>
        /// Counts one frame per call. Once real time passes the window end, it converts the count
        /// to frames per second and updates the statistics. For example, 30 frames in 0.5 s gives
        /// 60.
        /// </summary>
        private void Update()
        {
            _fpsAccumulator++;
            if (Time.realtimeSinceStartup > _fpsNextPeriod)
            {
                CurrentFps = (int)(_fpsAccumulator / FpsMeasurePeriod);
                _fpsAccumulator = 0;
                // Advancing by the period, not from the current time, keeps the windows on a fixed
                // grid. After a long stall, several windows close on consecutive frames with very
                // small counts.
                _fpsNextPeriod += FpsMeasurePeriod;
                if (CurrentFps < _minFps)
                    _minFps = CurrentFps;
                else if (CurrentFps > _maxFps)
                    _maxFps = CurrentFps;

                // The average is the running mean of every window's reading since the component
                // started. For example, readings of 60, 50 and 55 give 165 / 3 = 55.
                _timesCalculate++;
                _totalFps += CurrentFps;
                _averageFps = (float)_totalFps / _timesCalculate;
            }
        }

        /// <summary>
        /// Builds an immediate-mode GUI box with the four values on every OnGUI call while _enabled
        /// is set.
        /// </summary>
        private void OnGUI()
        {
            if (!_enabled)
            {
                return;
            }

            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.Label(CurrentFps + " FPS");
            GUILayout.Label(_minFps + " Min");
            GUILayout.Label(_maxFps + " Max");
            GUILayout.Label(_averageFps + " Average");
            GUILayout.EndVertical();
        }
    }

    /// <summary>
    /// Update does no work until the vehicle service has been handled through InitializeInScene,
    /// because that is the only place _initialized and _vehicleRigidbody are set.
    /// </summary>
    public class FrameRateService : MonoService, IFrameRateService
    {
        /// <summary>
        /// Error group this service reports its failures under.
        /// </summary>
        private const int ExceptionLevel = ErrorCodes.GROUP_SERVICES;

        /// <summary>
        /// Asset holding the thresholds, intervals and speed limit. RateSetting returns this same
        /// reference.
        /// </summary>
        public FrameRateSetting FrameRateSetting;
        /// <summary>
        /// Its CurrentFps decides which intervals Update assigns.
        /// </summary>
        public FPSCounter       FpsCounter;

        [Inject] private IAWSCameraService            cameraService;
        [Inject] private IGlobalVRService             globalVrService;
        [Inject] private IEnvironmentService          _environmentService;
        [Inject] private IVehicleService              _vehicleService;
        [Inject] private IInputService                _inputService;
        /// <summary>
        /// Stays null when the main vehicle has no ICargo component, and then cargo load changes
        /// trigger no refresh.
        /// </summary>
        private          ICargo                       cargo                     = null;
        /// <summary>
        /// Loop condition for all four render coroutines. Setting it to false lets each loop end
        /// after its current wait.
        /// </summary>
        private          bool                         _systemEnabled            = true;
        private          bool                         _initialized;
        /// <summary>
        /// Cameras per render priority, filled by SubscribeCamera. Running loops read the list on
        /// every pass, so cameras added later are picked up.
        /// </summary>
        private          List<Camera>                 _lowFrameRate             = new List<Camera>();
        private          List<Camera>                 _midLowFrameRate          = new List<Camera>();
        private          List<Camera>                 _midHighFrameRate         = new List<Camera>();
        private          List<Camera>                 _highFrameRate            = new List<Camera>();
        /// <summary>
        /// Wait between passes of each loop. Update reassigns these every frame once initialized,
        /// and they stay 0 until then.
        /// </summary>
        private          float                        _highUpdateInterval;
        private          float                        _midHighUpdateInterval;
        private          float                        _midLowUpdateInterval;
        private          float                        _lowUpdateInterval;
        /// <summary>
        /// Delay before the one-off render of every camera in ForceUpdateRearviews.
        /// </summary>
        public           float                        WaitingTimeToRefresh      { get; set; } = 1.5f;
        private          IVehicleRigidbody            _vehicleRigidbody;
        /// <summary>
        /// _updateSecondarySettings says whether the vehicle is slow enough for the two lower
        /// lists. _currentUpdateSecondarySettings records whether their loops are marked running,
        /// so Update only restarts them on a change.
        /// </summary>
        private          bool                         _updateSecondarySettings;
        private          bool                         _currentUpdateSecondarySettings;

        public int CurrentFps
        {
            get { return FpsCounter.CurrentFps; }
        }

        public FrameRateSetting RateSetting
        {
            get { return this.FrameRateSetting; }
        }

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// A duplicate instance reports DuplicatedService and returns without becoming ready.
        /// Otherwise it hooks the environment and vehicle services, now or when each becomes ready,
        /// initializes the counter, starts the render loops and only then raises OnServiceReady.
        /// </summary>
        public void InitializeInScene
           (IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ExceptionLevel,
                   ErrorCodes.DuplicatedService,
                   $"Service {ServiceName} has been instanced twice");
                return;
            }
            
            if (_environmentService.IsServiceReady)
            {
                SubscribeToChangeEnvironment();
            }
            else
            {
                _environmentService.OnServiceReady +=
                   EnvironmentServiceOnServiceReady;
            }
            
            if (_vehicleService.IsServiceReady)
            {
                VehicleServiceReady();
            }
            else
            {
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            FpsCounter.Initialize(_inputService);
            
            StartAllCoroutines();
            
            IsServiceReady = true;

            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Only clears the ready flag. Render loops and subscriptions stay active until
        /// FinalizeInScene.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        /// <summary>
        /// Stops every coroutine, including any pending ForceUpdateRearviews. It then empties and
        /// drops the camera lists and removes the environment and cargo handlers. With _initialized
        /// false, Update returns early.
        /// </summary>
        public void FinalizeInScene()
        {
            _initialized = false;
            StopAllCoroutines();
            _lowFrameRate.Clear();
            _lowFrameRate = null;
            _midLowFrameRate.Clear();
            _midLowFrameRate = null;
            _midHighFrameRate.Clear();
            _midHighFrameRate = null;
            _highFrameRate.Clear();
            _highFrameRate = null;
            _environmentService.OnEnvConfiguration -=
               EnvironmentServiceOnEnvConfiguration;
            
            if (cargo != null)
            {
                cargo.OnLoadChanged -= CargoOnOnLoadChanged;
            }
        }

        /// <summary>
        /// Removes itself so the environment subscription is made only once.
        /// </summary>
        private void EnvironmentServiceOnServiceReady(IService service)
        {
            _environmentService.OnServiceReady -=
               EnvironmentServiceOnServiceReady;
            SubscribeToChangeEnvironment();
        }

        /// <summary>
        /// Besides listening for configuration changes, queues one delayed render of every camera.
        /// </summary>
        private void SubscribeToChangeEnvironment()
        {
            _environmentService.OnEnvConfiguration +=
               EnvironmentServiceOnEnvConfiguration;
            StartCoroutine(ForceUpdateRearviews());
        }

        private void VehicleServiceOnServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            VehicleServiceReady();
        }

        /// <summary>
        /// Caches the main vehicle's rigidbody for the speed check in Update. _initialized is set
        /// before the cargo lookup, so a vehicle without cargo still enables Update.
        /// </summary>
        private void VehicleServiceReady()
        {
            _initialized      = true;
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            cargo = _vehicleService.MainVehicle.GetComponentInVehicle<ICargo>();
            if (cargo == null)
            {
                return;
            }
            cargo.OnLoadChanged += CargoOnOnLoadChanged;
        }

        private void EnvironmentServiceOnEnvConfiguration
           (IEnvironmentConfiguration environmentConfiguration)
        {
            StartCoroutine(ForceUpdateRearviews());
        }

        private void CargoOnOnLoadChanged()
        {
            StartCoroutine(ForceUpdateRearviews());
        }

        /// <summary>
        /// Renders every list once after WaitingTimeToRefresh, highest priority first, regardless
        /// of speed or interval. Each trigger starts its own coroutine, so several triggers within
        /// the delay give several renders.
        /// </summary>
        private IEnumerator ForceUpdateRearviews()
        {
            yield return new WaitForSeconds(WaitingTimeToRefresh);

            foreach (var cam in _highFrameRate)
            {
                cam.Render();
            }

            foreach (var cam in _midHighFrameRate)
            {
                cam.Render();
            }

            foreach (var cam in _midLowFrameRate)
            {
                cam.Render();
            }

            foreach (var cam in _lowFrameRate)
            {
                cam.Render();
            }
        }

        private void StartAllCoroutines()
        {
            StartCoroutine(HighUpdateCameras());
            StartCoroutine(MidHighUpdateCameras());
            StartSecondaryCoroutines();
        }

        /// <summary>
        /// Disabling the camera stops Unity from rendering it by itself, so it only renders through
        /// the Render calls here. A camera subscribed twice is rendered twice per pass. An
        /// undefined Priority throws ArgumentOutOfRangeException and leaves the camera disabled and
        /// unregistered.
        /// </summary>
        public void SubscribeCamera
        (Camera camera, Priority renderPriority, Renderer rearviewRenderer)
        {
            camera.enabled = false;
            switch (renderPriority)
            {
                case Priority.LOW:
                    _lowFrameRate.Add(camera);
                    break;
                case Priority.MID_LOW:
                    _midLowFrameRate.Add(camera);
                    break;
                case Priority.MID_HIGH:
                    _midHighFrameRate.Add(camera);
                    break;
                case Priority.HIGH:
                    _highFrameRate.Add(camera);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("renderPriority",
                       renderPriority, null);
            }
        }

        private void Update()
        {
            // Nothing is known about the vehicle before VehicleServiceReady, so the speed check
            // would have no rigidbody.
            if (!_initialized)
            {
                return;
            }

            // The check is inclusive. With the default limit of 5, a speed of exactly 5 km/h still
            // renders the lower lists.
            _updateSecondarySettings = _vehicleRigidbody.SpeedInKilometersPerHour() <= RateSetting.SpeedToRenderSecondaryRearviews;

            // Restarts the lower loops only when the vehicle is slow and they are not marked
            // running. That happens after they exit at speed, or when both lists were empty at the
            // last start.
            if (_updateSecondarySettings && _updateSecondarySettings != _currentUpdateSecondarySettings)
            {
                StartSecondaryCoroutines();
            }
            
            // Picks intervals from CurrentFps against three strict thresholds, slowing the lowest
            // priorities first. With the defaults of 45/35/30, 50 fps gives every list
            // HighUpdateInterval. 40 moves the lower two lists to MidHighUpdateInterval. 32 also
            // moves the mid-high list to MidHighUpdateInterval and the lower two to
            // MidLowUpdateInterval. At 30 or less, each list gets its own interval. The high list
            // always uses HighUpdateInterval.
            if (CurrentFps > RateSetting.HighFrameRate)
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.HighUpdateInterval;
                _midLowUpdateInterval = RateSetting.HighUpdateInterval;
                _lowUpdateInterval = RateSetting.HighUpdateInterval;
            }
            else if (CurrentFps > RateSetting.MidHighFrameRate)
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.HighUpdateInterval;
                _midLowUpdateInterval = RateSetting.MidHighUpdateInterval;
                _lowUpdateInterval = RateSetting.MidHighUpdateInterval;
            }
            else if (CurrentFps > RateSetting.MidLowFrameRate)
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.MidHighUpdateInterval;
                _midLowUpdateInterval = RateSetting.MidLowUpdateInterval;
                _lowUpdateInterval = RateSetting.MidLowUpdateInterval;
            }
            else
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.MidHighUpdateInterval;
                _midLowUpdateInterval = RateSetting.MidLowUpdateInterval;
                _lowUpdateInterval = RateSetting.LowUpdateInterval;
            }
        }

        /// <summary>
        /// Marks the lower loops as running only if the speed allows it and at least one of their
        /// lists has cameras. A loop started while the vehicle is too fast ends on its first check
        /// and clears the flag.
        /// </summary>
        private void StartSecondaryCoroutines()
        {
            _currentUpdateSecondarySettings = _updateSecondarySettings &&
               (_midLowFrameRate.Count != 0 || _lowFrameRate.Count != 0);
            
            if (_midLowFrameRate.Count != 0)
            {
                StartCoroutine(MidLowUpdateCameras());
            }

            if (_lowFrameRate.Count != 0)
            {
                StartCoroutine(LowUpdateCameras());
            }
        }

        /// <summary>
        /// Renders the high list, then waits. It runs until _systemEnabled is false or the
        /// coroutines are stopped.
        /// </summary>
        private IEnumerator HighUpdateCameras()
        {
            while (_systemEnabled)
            {
                foreach (var cam in _highFrameRate)
                {
                    cam.Render();
                }

                yield return new WaitForSeconds(_highUpdateInterval);
            }
        }

        private IEnumerator MidHighUpdateCameras()
        {
            while (_systemEnabled)
            {
                foreach (var cam in _midHighFrameRate)
                {
                    cam.Render();
                }

                yield return new WaitForSeconds(_midHighUpdateInterval);
            }
        }

        /// <summary>
        /// Also ends once the vehicle exceeds the speed limit. Clearing the flag on exit lets
        /// Update start it again when the vehicle slows.
        /// </summary>
        private IEnumerator MidLowUpdateCameras()
        {
            while (_systemEnabled && _updateSecondarySettings)
            {
                foreach (var cam in _midLowFrameRate)
                {
                    cam.Render();
                }

                yield return new WaitForSeconds(_midLowUpdateInterval);
            }

            _currentUpdateSecondarySettings = false;
        }

        private IEnumerator LowUpdateCameras()
        {
            while (_systemEnabled && _updateSecondarySettings)
            {
                foreach (var cam in _lowFrameRate)
                {
                    cam.Render();
                }

                yield return new WaitForSeconds(_lowUpdateInterval);
            }

            _currentUpdateSecondarySettings = false;
        }

        /// <summary>
        /// Passing false lets each loop end after its current wait. Passing true starts a fresh set
        /// of loops.
        /// </summary>
        public void EnableCameras(bool enable)
        {
            _systemEnabled = enable;
            if (_systemEnabled)
            {
                StartAllCoroutines();
            }
        }


        private void OnEnable()
        {
            _systemEnabled = true;
            StartAllCoroutines();
        }

        /// <summary>
        /// Stops every coroutine at once, including pending delayed renders, rather than waiting
        /// for the loops to see the flag.
        /// </summary>
        private void OnDisable()
        {
            _systemEnabled = false;
            StopAllCoroutines();
        }
    }
}

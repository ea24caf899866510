/*
 * Shows the trailer brake, trailer door and fifth-wheel lock lamps from telemetry once the vehicle
 * service has supplied the vehicle's static info. Initialization finishes either at once or later
 * through the service's ready event, and until then Update returns early. Update applies the
 * trailer brake on change and, for non-bus vehicles, tracks the fifth-wheel lock and redraws the
 * lock sprites through TrailerHandler. For a bus, the lock sprites stay hidden.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_Trailer : GenericPanelHandlerPI
    {
        [Inject] private IVehicleService _vehicleService;
        private HDES_TP_Trailer _descriptor;
        private TrailerHandler _trailerHandler;
        private UserVehicleHelper _userVehicleHelper;
        private IHScreen _screen;

        private bool _lockedFifthWheel;

        private float _brakeTrailer;

        /// <summary>
        /// If the vehicle service is not ready, only the ready callback is set here; the base
        /// initialize and Initialized are not reached in that call, so Update stays idle until the callback runs.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Trailer) descriptor;
            _screen = screen;
            if (_vehicleService.IsServiceReady)
                _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            else
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;

            CompleteInitialization();
        }

        /// <summary>
        /// It detaches itself first so the ready event runs it once; if RemoteStaticInfo is still
        /// null, CompleteInitialization does nothing and nothing retries.
        /// </summary>
        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            CompleteInitialization();
        }

        /// <summary>
        /// With the vehicle helper, builds the handler and finishes the base initialization.
        /// </summary>
        private void CompleteInitialization()
        {
            // With no vehicle helper, neither the handler nor the base initialization is created
            // and Initialized stays false.
            if (_userVehicleHelper != null)
            {
                _trailerHandler = new TrailerHandler(_descriptor, _userVehicleHelper);
                base.InitializeComponent(_screen, _descriptor);
                Initialized = true;
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // This reads _trailerHandler, so it needs CompleteInitialization to have built it. For
            // a bus, the locked, lock and unlocked sprites are hidden up front and later code
            // skips them.
            if (!_trailerHandler.IsBus) return;
            if (ObjectUtil.IsNotNull(_descriptor.LockedSubject)) SetActive(_descriptor.LockedSubject, false);
            if (ObjectUtil.IsNotNull(_descriptor.LockSubject)) SetActive(_descriptor.LockSubject, false);
            if (ObjectUtil.IsNotNull(_descriptor.UnlockedSubject)) SetActive(_descriptor.UnlockedSubject, false);
        }

        protected override void InitDict()
        {
            if (ObjectUtil.IsNotNull(_descriptor.TrailerBrake))
                AddSprite(TelemetryId.BrakeTrailer, _descriptor.TrailerBrake);
            if (ObjectUtil.IsNotNull(_descriptor.OpenningBox))
                AddSprite(TelemetryId.TrailerDoor, _descriptor.OpenningBox);
            // LockedSubject follows the FifthWheel reading only on non-bus vehicles.
            if (ObjectUtil.IsNotNull(_descriptor.LockedSubject) && !_trailerHandler.IsBus)
                AddSprite(TelemetryId.FifthWheel, _descriptor.LockedSubject);
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            if (_trailerHandler.IsBus)
                return;
            if (_descriptor.UnlockedSubject)
                SetActive(_descriptor.UnlockedSubject, !_lockedFifthWheel);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            if (_trailerHandler.IsBus)
                return;
            // Forcing on leaves UnlockedSubject as it was; only forcing off hides it.
            if (_descriptor.UnlockedSubject && !state)
                SetActive(_descriptor.UnlockedSubject, false);
        }

        protected override void Update()
        {
            if (!Initialized)
                return;

            base.Update();

            if (_telemetryService.TryGetValue(TelemetryId.BrakeTrailer, out float brakeTrailer) &&
                _brakeTrailer != brakeTrailer)
            {
                _brakeTrailer = brakeTrailer;
                ApplyOnPanel(TelemetryId.BrakeTrailer, brakeTrailer);
            }

            // The trailer brake is applied for every vehicle, so this bus exit comes after it.
            if (_trailerHandler.IsBus)
                return;

            if (_telemetryService.TryGetValue(TelemetryId.FifthWheel, out float fifthWheel))
            {
                // Only a reading of exactly 1 counts as locked, and 0 or any other value counts as
                // unlocked. The cache starts false, so a first unlocked reading triggers nothing.
                var locked = fifthWheel == 1;
                if (_lockedFifthWheel != locked)
                    OnFifthWheel(locked);
            }
        }

        private void OnFifthWheel(bool state)
        {
            // The lock state is stored even when the gate fails, so DisplayIndicators shows the
            // unlocked sprite from the latest reading.
            _lockedFifthWheel = state;
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
                _trailerHandler.DrawLockSubject(_lockedFifthWheel);
            else
                _trailerHandler.DeactivateLockSubject();
        }
    }
}

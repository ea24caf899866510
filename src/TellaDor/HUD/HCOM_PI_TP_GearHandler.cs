/*
 * Shows the gearbox state by mirroring telemetry into a TP_GearHandler. Each property setter
 * stores its value in a local field and copies it into the current handler, so the fields hold the
 * whole gear state. OnServiceReady uses these fields to rebuild the handler with the vehicle's
 * remote static info and replay every value into it. Update polls eight telemetry ids each frame,
 * turns floats into bools or ints and calls the matching setter only on change. Every change
 * except temporal mode then redraws through SetGear, as do the ignition and engine callbacks.
 */
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Gears = VehicleDynamics.GearboxAutomaticGear;

namespace TellaDor.HUD
{
    public class HCOM_PI_TP_GearHandler : GenericPanelHandlerPI
    {
        #region Variables/Properties
        [Inject] IVehicleService _vehicleService;
        HDES_TP_Gear _descriptor;
        TP_GearHandler _gearHandler;
        VehicleDatabase.UserVehicleHelper _userVehicleHelper;
        /// <summary>
        /// These fields mirror everything written to _gearHandler, so the handler can be rebuilt
        /// with the same state.
        /// </summary>
        bool _isAutomatic, _isManual, _isPreselectedGear, _isGearboxShifting;
        int _gear, _gearInSecuencial, _automaticGear;

        /// <summary>
        /// Every property setter here stores its field and writes the same value into _gearHandler,
        /// which must already exist. No setter redraws, so callers follow up with SetGear.
        /// </summary>
        public bool IsAutomatic
        {
            get { return _isAutomatic; }
            set
            {
                _isAutomatic = value;
                _gearHandler.IsAutomatic = value;
            }
        }
        public bool IsManual
        {
            get { return _isManual; }
            set
            {
                _isManual = value;
                _gearHandler.IsManual = value;
            }
        }
        public bool IsPreselectedGear
        {
            get { return _isPreselectedGear; }
            set
            {
                _isPreselectedGear = value;
                _gearHandler.IsPreselectedGear = value;
            }
        }
        public bool IsGearboxShifting
        {
            get { return _isGearboxShifting; }
            set
            {
                _isGearboxShifting = value;
                _gearHandler.IsGearboxShifting = value;
            }
        }
        public int Gear
        {
            get { return _gear; }
            set
            {
                _gear = value;
                _gearHandler.Gear = value;
            }
        }
        public int GearInSecuencial
        {
            get { return _gearInSecuencial; }
            set
            {
                _gearInSecuencial = value;
                _gearHandler.GearInSecuencial = value;
            }
        }
        public int AutomaticGear
        {
            get { return _automaticGear; }
            set
            {
                _automaticGear = value;
                _gearHandler.AutomaticGear = value;
            }
        }
        bool _isTemporalMode;
        public bool IsTemporalMode
        {
            get { return _isTemporalMode; }
            set
            {
                _isTemporalMode = value;
                _gearHandler.IsTemporalMode = value;
            }
        }
        bool _isStartPositionKey;
        public bool IsStartPositionKey
        {
            get { return _isStartPositionKey; }
            set
            {
                _isStartPositionKey = value;
                _gearHandler.IsStartPositionKey = value;
            }
        }
        /// <summary>
        /// The new keyword hides the base property. This setter, which also updates _gearHandler,
        /// runs only through a reference of this type; base-class code that sets IsEngineRunning
        /// changes only the base value.
        /// </summary>
        public new bool IsEngineRunning
        {
            get { return base.IsEngineRunning; }
            set
            {
                base.IsEngineRunning = value;
                _gearHandler.IsEngineRunning = value;
            }
        }
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// The handler is built straight after the vehicle-ready subscription. It gets whatever
        /// _userVehicleHelper holds at that moment, and OnServiceReady rebuilds it with the
        /// vehicle helper once the service is ready, carrying the current gear state over.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gear)descriptor;
            base.InitializeComponent(screen, descriptor);

            _vehicleService.SubscribeVehicleReady(OnServiceReady);
            _gearHandler = new TP_GearHandler(_descriptor, _userVehicleHelper, coroutineService);

            Initialized = true;
        }

        void OnServiceReady()
        {
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            // If this runs while _gearHandler is still null, only the helper is stored, and the
            // construction in InitializeComponent uses it.
            if (_gearHandler == null)
                return;
            // Ends a blink of the handler that is replaced.
            _gearHandler.IsPreselectedGear = false;
            // The new handler starts from its own defaults, so every saved field is written back
            // through its setter before the single redraw below.
            _gearHandler = new TP_GearHandler(_descriptor, _userVehicleHelper, coroutineService);
            IsAutomatic = _isAutomatic;
            IsManual = _isManual;
            IsPreselectedGear = _isPreselectedGear;
            IsGearboxShifting = _isGearboxShifting;
            Gear = _gear;
            GearInSecuencial = _gearInSecuencial;
            AutomaticGear = _automaticGear;
            IsTemporalMode = _isTemporalMode;
            IsStartPositionKey = _isStartPositionKey;
            // base.IsEngineRunning is read and sent through this class's setter, so the new
            // handler gets it.
            IsEngineRunning = base.IsEngineRunning;
            _gearHandler.SetGear();
        }
        #endregion

        #region DataBus
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Each Set call writes one value and redraws, so this runs seven redraws. Temporal
            // mode is written last without a redraw, and AutomaticGear is passed Gears.D as its
            // default.
            SetManual(GetValue(TellaDor.Services.Telemetry.TelemetryId.IsManual, false));
            SetAutomatic(GetValue(TellaDor.Services.Telemetry.TelemetryId.IsAutomatic, false));
            SetGear(GetValue(TellaDor.Services.Telemetry.TelemetryId.GearShift, 0));
            SetGearInSecuencial(GetValue(TellaDor.Services.Telemetry.TelemetryId.GearInSecuencial, 0));
            SetPreselectedGear(GetValue(TellaDor.Services.Telemetry.TelemetryId.IsPreselectedGear, false));
            SetAutomaticGear(GetValue(TellaDor.Services.Telemetry.TelemetryId.AutomaticGear, (int)Gears.D));
            SetGearboxShifting(GetValue(TellaDor.Services.Telemetry.TelemetryId.IsGearboxShifting, false));
            OnTemporalMode(GetValue(TellaDor.Services.Telemetry.TelemetryId.IsTemporalMode, false));
        }

        void SetManual(bool value)
        {
            IsManual = value;
            _gearHandler.SetGear();
        }

        void SetAutomatic(bool value)
        {
            IsAutomatic = value;
            _gearHandler.SetGear();
        }

        void SetGear(int value)
        {
            Gear = value;
            _gearHandler.SetGear();
        }

        void SetGearInSecuencial(int value)
        {
            GearInSecuencial = value;
            _gearHandler.SetGear();
        }

        void SetPreselectedGear(bool value)
        {
            IsPreselectedGear = value;
            _gearHandler.SetGear();
        }

        void SetAutomaticGear(int value)
        {
            AutomaticGear = value;
            _gearHandler.SetGear();
        }

        void SetGearboxShifting(bool value)
        {
            IsGearboxShifting = value;
            _gearHandler.SetGear();
        }

        /// <summary>
        /// Temporal mode is stored without a redraw; the next SetGear call shows it.
        /// </summary>
        void OnTemporalMode(bool value)
        {
            IsTemporalMode = value;
        }
        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
            // Key 0 or 1 with the engine off sets the start-position flag, and -1 clears it; other
            // states, or 0 and 1 with the engine running, keep it. For example, key 1 held after
            // the engine starts leaves the flag true until the key reaches -1.
            if (keyState == 0 || keyState == 1)
                if (!IsEngineRunning)
                {
                    IsStartPositionKey = true;
                }

            if (keyState == -1)
            {
                IsStartPositionKey = false;
            }
            _gearHandler.SetGear();
        }
        protected override void OnEngineRunning(bool isEngineRunning)
        {
            // Goes through the hiding setter, so _gearHandler gets the flag before the redraw.
            IsEngineRunning = isEngineRunning;
            _gearHandler.SetGear();
        }

        protected override void Update()
        {
            base.Update();

            // One out variable is reused for every id; each block reads it only inside its own
            // successful TryGetValue.
            float value;
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsManual, out value))
            {
                // Only exactly 1 counts as true; 0.999 and 2 both read as false.
                bool temp = value == 1f;
                if (IsManual != temp)
                    SetManual(temp);
            }
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsAutomatic, out value))
            {
                bool temp = value == 1f;
                if (IsAutomatic != temp)
                    SetAutomatic(temp);
            }
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.GearShift, out value))
            {
                // The cast truncates toward zero, so 2.9 reads as gear 2 and -1.5 as -1.
                int temp = (int)value;
                if (Gear != temp)
                    SetGear(temp);
            }
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.GearInSecuencial, out value))
            {
                int temp = (int)value;
                if (GearInSecuencial != temp)
                    SetGearInSecuencial(temp);
            }
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsPreselectedGear, out value))
            {
                bool temp = value == 1f;
                if (IsPreselectedGear != temp)
                    SetPreselectedGear(temp);
            }
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.AutomaticGear, out value))
            {
                int temp = (int)value;
                if (AutomaticGear != temp)
                    SetAutomaticGear(temp);
            }
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsGearboxShifting, out value))
            {
                bool temp = value == 1f;
                if (IsGearboxShifting != temp)
                    SetGearboxShifting(temp);
            }
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsTemporalMode, out value))
            {
                bool temp = value == 1f;
                // Assigned directly, so the change is not drawn until another SetGear call.
                if (IsTemporalMode != temp)
                    IsTemporalMode = temp;
            }
        }
        #endregion
    }
}

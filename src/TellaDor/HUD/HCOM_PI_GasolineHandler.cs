/*
 * Drives the fuel and engine-temperature needles from polled telemetry through a GasolineHandler.
 * Setup waits for the vehicle service's remote static info; only then are the handler, the base
 * initialization and the temperature range from the vehicle settings created, either at once or
 * from the ready callback. Each frame Update forwards changed readings, which are used only while
 * the engine runs with a key state of 0 or more. Key changes and engine start push values from
 * NeedleValueFor, and key state -1 returns both needles to 0.
 */
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_GasolineHandler : GenericPanelHandlerPI
    {
        #region Variables
        [Inject] IVehicleService _vehicleService;
        HDES_TP_Gasoline _descriptor;
        protected NeedleHandler _needleHandler;
        UserVehicleHelper _userVehicleHelper;
        GasolineHandler _gasolineHandler;
        /// <summary>
        /// Last polled readings; both start at 0, so a first reading of exactly 0 is not forwarded.
        /// </summary>
        float _engineTemperature;
        float _fillRate;
        /// <summary>
        /// Kept for the deferred base initialization.
        /// </summary>
        IHScreen _screen;
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// Without ready vehicle info, the handler is not built and Initialized stays false, so
        /// Update does not poll until the ready callback builds it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gasoline)descriptor;
            _screen = screen;
            _needleHandler = new NeedleHandler(5.0f, _telemetryService, coroutineService);

            if (_vehicleService.IsServiceReady)
                _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            else
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;

            CompleteInitialization();
        }

        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            // Removed first so the callback completes initialization only once.
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;

            CompleteInitialization();
        }

        /// <summary>
        /// With the vehicle helper, builds the handler and finishes the base initialization.
        /// </summary>
        private void CompleteInitialization()
        {
            if (_userVehicleHelper != null)
            {
                // The handler is built before base.InitializeComponent, so it exists for any
                // override that the base initialization calls.
                _gasolineHandler = new GasolineHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);

                base.InitializeComponent(_screen, _descriptor);
                Initialized = true;
            }

            if (_userVehicleHelper != null && !ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot))
                SetDefaultTempValues();
        }
        void SetDefaultTempValues()
        {
            // Replaces the descriptor's range with the vehicle's engine settings, from minTemp to
            // breakdownTemp.
            _descriptor.EngineTemperatureNeedle.MinValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.minTemp;
            _descriptor.EngineTemperatureNeedle.MaxValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.breakdownTemp;
        }
        #endregion

        #region DataBus
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            _gasolineHandler.SetInitialValues();
        }

        void OnEngineTemperature(float value)
        {
            if (ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot))
                return;

            // Readings that arrive outside the engine-running, key 0-or-more state are dropped;
            // OnIgnitionKey reads telemetry again later.
            if (IsEngineRunning && KeyState >= 0)
                _gasolineHandler.SetEngineTemperatureNeedle(value);
        }

        void OnFillRate(float value)
        {
            if (ObjectUtil.IsNull(_descriptor.FuelNeedle.Pivot))
                return;

            if (IsEngineRunning && KeyState >= 0)
                _gasolineHandler.SetFuelNeedle(value);
        }
        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;

            // A key state of 0 or more pushes both needles even with the engine off; -1 returns
            // them to 0, and other negative states do nothing.
            if (KeyState >= 0)
            {
                if (_descriptor.FuelNeedle.Pivot != null)
                    _gasolineHandler.SetFuelNeedle(NeedleValueFor(TellaDor.Services.Telemetry.TelemetryId.FillRate));
                if (_descriptor.EngineTemperatureNeedle.Pivot != null)
                        _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(TellaDor.Services.Telemetry.TelemetryId.EngineTemperature));
            }
            else if (KeyState == -1)
            {
                _gasolineHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            // Sets the flag without calling the base method; stopping the engine sends no new
            // targets.
            IsEngineRunning = isEngineRunning;

            if (IsEngineRunning)
                OnIgnitionKey(GetValue(TellaDor.Services.Telemetry.TelemetryId.IgnitionKey, 0));
        }

        void CheckValues()
        {
            // Each reading is stored before its handler checks the engine and key state, so a
            // dropped reading is not sent again until it changes.
            if (_descriptor.EngineTemperatureNeedle.Pivot &&
               _telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.EngineTemperature, out float value) &&
               _engineTemperature != value)
            {
                _engineTemperature = value;
                OnEngineTemperature(value);
            }

            if (_descriptor.FuelNeedle.Pivot &&
               _telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.FillRate, out float fillRate) &&
               _fillRate != fillRate)
            {
                _fillRate = fillRate;
                OnFillRate(fillRate);
            }
        }

        protected override void Update()
        {
            if (!Initialized)
                return;

            base.Update();
            CheckValues();
        }
        #endregion
    }
}

/*
 * Holds the local-simulator speedometer component and the speed-specific dashboard logic it shares
 * with the remote-panel version. The component builds a SpeedometerHandler right after base
 * initialization and feeds it the data bus and the driver-target service. SpeedometerHandler
 * points the shared dashboard fields at the speed settings, caps the scale when a target is shown,
 * and binds the needle to data bus or telemetry velocity depending on the simulator mode.
 */
using DIContainer;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_SpeedometerHandler : HCOM_DashboardHandler
    {
        private SpeedometerHandler _speedometerHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _speedometerHandler = new SpeedometerHandler((HDES_Speedometer)descriptor, userVehicleHelper);
            _dashboardHandler = _speedometerHandler;
            _speedometerHandler.InitializeComponent(databus, coroutineService, _driverTargetService);
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }

    public class SpeedometerHandler : DashboardHandler
    {
        HDES_Speedometer _speedOMeterDescriptor;
        VehicleDynamics.SpeedSerializedSettings.Settings _speedSettings;

        public SpeedometerHandler(HDES_Speedometer descriptor, VehicleDatabase.UserVehicleHelper userVehicleHelper)
        {
            _speedOMeterDescriptor = descriptor;
            _dashboardDescriptor = _speedOMeterDescriptor;
            _userVehicleHelper = userVehicleHelper;
        }

        /// <summary>
        /// In both overloads, _targetKey is set after the base initialization has run.
        /// </summary>
        public override void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
        {
            base.InitializeComponent(dataBusService, coroutineService, driverTargetService);
            _targetKey = DriverTargetService.TargetKey.Speedometer;
        }

        public override void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            base.InitializeComponent(telemetryService, coroutineService);
            _targetKey = DriverTargetService.TargetKey.Speedometer;
        }

        /// <summary>
        /// _dashboardSettings is pointed at the speed settings before base.GetSerializedSetting
        /// runs, so the base reads them, and the cap is applied afterwards. Example: with a target
        /// and a ValueMax of 220, _valueMax becomes 140; with a ValueMax of 120, the base result
        /// stands.
        /// </summary>
        public override void GetSerializedSetting()
        {
            _speedSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.SpeedSettings;
            _dashboardSettings = _speedSettings;
            base.GetSerializedSetting();
            if (_dashboardDescriptor._hasTarget && _dashboardSettings.ValueMax > 140)
            {
                _valueMax = 140;
            }
        }

        protected override void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode)
        {
            // Simulation mode reads the local data bus velocity; other modes read the telemetry
            // velocity.
            if (simMode == Mode.Simulation)
            {
                _needleHandler.RegisterNeedleInBounds(needle, () => _needleHandler.NeedleValueFor(DataBusKey.Velocity));
            }
            else
            {
                _needleHandler.RegisterNeedleInBounds(needle, () => _needleHandler.NeedleValueFor(TelemetryId.Velocity));
            }
        }
    }
}

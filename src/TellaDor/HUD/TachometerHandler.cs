/*
 * Configures a tachometer gauge on the dashboard. GetSerializedSetting loads the vehicle's RPM
 * settings and hands them to the base class. Each InitializeComponent overload runs the base setup
 * and then Initialize, which sets the target key and units text and, when the descriptor has
 * circles, lays out the coloured range arcs. The needle reads RPM from the data bus in simulation
 * mode and from telemetry in every other mode.
 */
using UnityEngine;
using Zenject;

using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using TellaDor.Services.Telemetry;
using System;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class TachometerHandler : DashboardHandler
    {
        private readonly HDES_Tachometer _tachometerDescriptor;

        private VehicleDynamics.RPMSerializedSettings.Settings _tacometerSettings;

        public TachometerHandler(HDES_Tachometer descriptor, VehicleDatabase.UserVehicleHelper userVehicleHelper)
        {
            _tachometerDescriptor = descriptor;
            _dashboardDescriptor = _tachometerDescriptor;
            _userVehicleHelper = userVehicleHelper;
        }

        public override void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService,
            IDriverTargetService driverTargetService)
        {
            base.InitializeComponent(dataBusService, coroutineService, driverTargetService);
            Initialize();
        }

        public override void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            base.InitializeComponent(telemetryService, coroutineService);
            Initialize();
        }

        private void Initialize()
        {
            _targetKey = DriverTargetService.TargetKey.Tachometer;

            // With a TextPercentage of 1000, the text is "rpm" on one line and "x1000" on the
            // next.
            _tachometerDescriptor._unitsText.text = $"rpm{Environment.NewLine}x{_dashboardSettings.TextPercentage}";

            if (_tachometerDescriptor._hasCircles)
            {
                CreateRPMLabels();
            }
        }

        /// <summary>
        /// CreateRPMLabels reads _tacometerSettings, so this must have run before Initialize
        /// whenever the descriptor has circles.
        /// </summary>
        public override void GetSerializedSetting()
        {
            _tacometerSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.RPMSettings;
            _dashboardSettings = _tacometerSettings;

            base.GetSerializedSetting();
        }

        protected override void OverwriteAndRegisterNeedle(
            AbstractHComponentDescriptor.Needle needle, Mode simMode)
        {
            // Simulation mode reads RPM from the data bus. Every other mode reads it from
            // telemetry.
            if (simMode == Mode.Simulation)
            {
                _needleHandler.RegisterNeedleInBounds(needle, () => _needleHandler.NeedleValueFor(DataBusKey.RPM));
            }
            else
            {
                _needleHandler.RegisterNeedleInBounds(needle, () => _needleHandler.NeedleValueFor(TelemetryId.RPM));
            }
        }
        /// <summary>
        /// Divides each range boundary by _percentage and multiplies by _sectorAngle to turn it
        /// into degrees. Each arc is rotated to start where the previous one ends and filled by its
        /// span / 360. Example: _percentage 1000, _sectorAngle 30, green origin 1000, orange 3000,
        /// red 5000 and ValueMax 6000 give units 1, 3, 5 and 6, so the G arc spans 60° (fill
        /// 0.167), the O arc 60° (0.167) and the R arc 30° (0.083).
        /// </summary>
        public void CreateRPMLabels()
        {
            float degreesGreenOrigin = _tacometerSettings.OriginGreenRange / _percentage;
            float degreesOrangeEnd = _tacometerSettings.OriginOrangeRange / _percentage;
            float redOrigin = _tacometerSettings.OriginRedRange / _percentage;
            float max = _tacometerSettings.ValueMax / _percentage;

            float sectorAngle = _sectorAngle * degreesGreenOrigin;
            Vector3 angles = _tachometerDescriptor._circleGTransform.eulerAngles;
            // The G arc is rotated back from ZeroValueAngle + 90 by the angle of the green origin;
            // each later subtraction turns the next arc clockwise, in Unity's z-rotation
            // convention, by the span of the previous one.
            angles.z = _tacometerSettings.ZeroValueAngle + 90 - sectorAngle;
            _tachometerDescriptor._circleGTransform.SetPositionAndRotation(_tachometerDescriptor._circleGTransform.position, Quaternion.Euler(angles));

            sectorAngle = _sectorAngle * (degreesOrangeEnd - degreesGreenOrigin);
            _tachometerDescriptor._circleGTransform.GetComponent<UnityEngine.UI.Image>().fillAmount = sectorAngle / 360;
            angles.z -= sectorAngle;
            _tachometerDescriptor._circleOTransform.SetPositionAndRotation(_tachometerDescriptor._circleOTransform.position, Quaternion.Euler(angles));

            sectorAngle = _sectorAngle * (redOrigin - degreesOrangeEnd);
            _tachometerDescriptor._circleOTransform.GetComponent<UnityEngine.UI.Image>().fillAmount = sectorAngle / 360;
            angles.z -= sectorAngle;
            _tachometerDescriptor._circleRTransform.SetPositionAndRotation(_tachometerDescriptor._circleRTransform.position, Quaternion.Euler(angles));

            sectorAngle = _sectorAngle * (max - redOrigin);
            _tachometerDescriptor._circleRTransform.GetComponent<UnityEngine.UI.Image>().fillAmount = sectorAngle / 360;
        }
    }
}

/*
 * Drives a battery needle on a panel fed by the telemetry service rather than data bus events,
 * using the remote vehicle static info. Initialization follows the local gauge, but builds the
 * ElectricBatteryHandler before running the base initialization. Each Update after initialization
 * polls the battery level and passes it to the needle only when it differs from the last value
 * seen. The ignition and engine overrides take plain int and bool values and keep the same rules:
 * a non-negative key state sets the needle, and -1 resets it.
 */
#region

using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;

#endregion

namespace TellaDor.HUD
{
  public class HCOM_PI_ElectricBattery : GenericPanelHandlerPI
  {
    #region Injects

    [Inject] private IVehicleService _vehicleService;

    #endregion

    private HDES_ElectricBattery _descriptor;

    protected NeedleHandler _needleHandler;
    private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
    private IHScreen _screen;

    #region Electric Battery
    
    private ElectricBatteryHandler _electricBatteryHandler;
    /// <summary>
    /// Last battery level read from telemetry; it starts at 0, so a first reading of exactly 0 is
    /// not passed on.
    /// </summary>
    private float _electricBatteryValue;

    #endregion

    #region Methods

    /// <summary>
    ///   Initializes all the components that conform the gauge.
    /// </summary>
    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
    {
      _descriptor = (HDES_ElectricBattery) descriptor;
      _screen = screen;

      _needleHandler = new NeedleHandler(5.0f, _telemetryService, coroutineService);
      if (_vehicleService.IsServiceReady)
      {
        _userVehicleHelper = _vehicleService.RemoteStaticInfo;
      }
      else
      {
        _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
      }

      CompleteInitialization();
    }

    private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
    {
      _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
      // Remote vehicle data, not local. With it the gauge finishes its initialization here.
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
        // Here the handler is built before the base initialization runs, the reverse of the local
        // gauge.
        _electricBatteryHandler = new ElectricBatteryHandler(_descriptor, coroutineService, _userVehicleHelper,
          _needleHandler);
        base.InitializeComponent(_screen, _descriptor);
        Initialized = true;
      }
    }

    protected override void SetInitialValues()
    {
      base.SetInitialValues();
      
      _electricBatteryHandler.SetInitialValues();
    }

    #endregion

    #region OnChangeValue

    private void OnBattery(float value)
    {
      if (ObjectUtil.IsNull(_descriptor.batteryNeedle.Pivot)) return;

      if (IsEngineRunning && KeyState >= 0)
      {
        _electricBatteryHandler.SetBatteryNeedle(value);
      }
    }

    protected override void OnIgnitionKey(int keyState)
    {
      KeyState = keyState;
      if (KeyState >= 0)
      {
        if (_descriptor.batteryNeedle.Pivot)
        {
          // Reads the level through NeedleValueFor rather than the cached value, so the needle is
          // set even if polling has seen no change.
          _electricBatteryHandler.SetBatteryNeedle(NeedleValueFor(TelemetryId.BatteryLevel));
        }
      }

      else if (KeyState == -1)
        _electricBatteryHandler.SetInitialValues();
    }

    protected override void OnEngineRunning(bool isEngineRunning)
    {
      IsEngineRunning = isEngineRunning;
      if (IsEngineRunning)
      {
        OnIgnitionKey(GetValue<int>(TelemetryId.IgnitionKey, DEFAULT_ZERO));
      }
    }

    /// <summary>
    /// The pivot must exist, telemetry must hold a value, and the value must differ from the cache.
    /// For example a cache of 0.4 and a reading of 0.4 does nothing, while a reading of 0.35
    /// updates the cache and calls OnBattery.
    /// </summary>
    private void CheckValues()
    {
      if (_descriptor.batteryNeedle.Pivot)
        if (_telemetryService.TryGetValue(TelemetryId.BatteryLevel, out float batteryLevel))
          if (_electricBatteryValue != batteryLevel)
          {
            _electricBatteryValue = batteryLevel;
            OnBattery(batteryLevel);
          }
    }

    protected override void Update()
    {
      // Returns before base.Update as well, so nothing runs each frame until initialization
      // completes.
      if (!Initialized)
      {
        return;
      }

      base.Update();
      CheckValues();
    }

    #endregion
  }
}

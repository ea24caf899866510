/*
 * Drives an econometer needle showing engine power, fed by polling the telemetry service and
 * taking its range from the remote vehicle static info. If the vehicle service is not ready,
 * initialization waits for that info. It then builds the EconometerHandler, runs the base
 * initialization and copies the engine's min and max power into the needle. Each Update after
 * initialization reads engine power and passes it on only when it changes. The needle moves only
 * with the engine running and a non-negative key state, and an engine stop or key state -1 resets
 * it.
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
  public class HCOM_PI_ElectricEconometer : GenericPanelHandlerPI
  {
    #region Injects

    [Inject] private IVehicleService _vehicleService;

    #endregion

    private HDES_ElectricEconometer _descriptor;

    protected NeedleHandler _needleHandler;
    private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
    private IHScreen _screen;

    #region Electric Econometer
    
    private EconometerHandler _econometerHandler;
    
    /// <summary>
    /// Last engine power passed on; a reading equal to it is skipped, including a first reading of
    /// 0.
    /// </summary>
    private float _econometerValue;
    
    #endregion

    #region Methods

    /// <summary>
    ///   Initializes all the components that conform the gauge.
    /// </summary>
    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
    {
      _descriptor = (HDES_ElectricEconometer) descriptor;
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
    
    /// <summary>
    /// One-shot: it unsubscribes, then finishes initialization with the remote static info.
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
      if (_userVehicleHelper != null)
      {
        _econometerHandler = new EconometerHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
        base.InitializeComponent(_screen, _descriptor);
        Initialized = true;
      }

      // Needs both the helper and a pivot; with no pivot the needle keeps the range the descriptor
      // already holds.
      if (_userVehicleHelper != null && !ObjectUtil.IsNull(_descriptor.econometerNeedle.Pivot))
      {
        SetDefaultEconometerValues();
      }
    }

    private void SetDefaultEconometerValues()
    {
      _descriptor.econometerNeedle.MinValue = _userVehicleHelper.MotorVehicle.SerializedSettings.enginePowerSettings.minPower;
      _descriptor.econometerNeedle.MaxValue = _userVehicleHelper.MotorVehicle.SerializedSettings.enginePowerSettings.maxPower;
    }

    protected override void SetInitialValues()
    {
      base.SetInitialValues();
      _econometerHandler.SetInitialValues();
    }

    #endregion

    #region OnChangeValue

    private void OnEconometer(float value)
    {
      if (ObjectUtil.IsNull(_descriptor.econometerNeedle.Pivot)) return;

      if (IsEngineRunning && KeyState >= 0)
      {
        _econometerHandler.SetEconometerNeedle(value);
      }
    }

    protected override void OnIgnitionKey(int keyState)
    {
      KeyState = keyState;
      if (KeyState >= 0)
      {
        if (_descriptor.econometerNeedle.Pivot)
        {
          _econometerHandler.SetEconometerNeedle(NeedleValueFor(TelemetryId.EnginePower));
        }
      }

      else if (KeyState == -1)
        _econometerHandler.SetInitialValues();
    }

    /// <summary>
    /// An engine stop resets the needle to its initial values, unlike the telemetry battery gauge,
    /// which leaves it where it is.
    /// </summary>
    protected override void OnEngineRunning(bool isEngineRunning)
    {
      IsEngineRunning = isEngineRunning;
      if (IsEngineRunning)
      {
        OnIgnitionKey(GetValue<int>(TelemetryId.IgnitionKey, DEFAULT_ZERO));
      }
      else
        _econometerHandler.SetInitialValues();
    }

    /// <summary>
    /// For example, with a cached power of 20 and a reading of 35, the cache becomes 35 and
    /// OnEconometer moves the needle if the engine runs.
    /// </summary>
    private void CheckValues()
    {
      if (_descriptor.econometerNeedle.Pivot)
        if (_telemetryService.TryGetValue(TelemetryId.EnginePower, out float enginePower))
          if (_econometerValue != enginePower)
          {
            _econometerValue = enginePower;
            OnEconometer(enginePower);
          }
    }

    protected override void Update()
    {
      // Both base.Update and the poll wait for initialization.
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

/*
 * Drives an econometer needle showing engine power on a HUD panel, taking the needle's range from
 * the vehicle's static settings. It reads the vehicle service's static info at once or on its
 * ready event, then runs the base initialization and builds an EconometerHandler. Once the helper
 * exists and the needle has a pivot, the needle's minimum and maximum are copied from the engine
 * power settings. Power updates move the needle only while the engine runs with a non-negative key
 * state, and an engine stop or key state -1 resets it.
 */
#region

using UnityEngine;
using VehicleDatabase;

#endregion

namespace TellaDor.HUD
{
  public class HCOM_ElectricEconometer : GenericPanelHandler
  {
    private HDES_ElectricEconometer _descriptor;

    protected NeedleHandler _needleHandler;
    private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
    private IHScreen _screen;

    #region Electric Econometer
    
    private EconometerHandler _econometerHandler;
    
    #endregion

    #region methods

    /// <summary>
    ///   Initializes all the components that conform the gauge.
    /// </summary>
    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
    {
      _descriptor = (HDES_ElectricEconometer) descriptor;
      _screen = screen;

      _needleHandler = new NeedleHandler(5.0f, databus, coroutineService);

      if (_vehicleService.IsServiceReady)
      {
        _userVehicleHelper = _vehicleService.StaticInfo;
      }
      else
      {
        _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
      }

      CompleteInitialization();
    }

    /// <summary>
    /// Unsubscribes first, so a repeated ready event cannot run the initialization again, then
    /// completes it with the static info now available.
    /// </summary>
    private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
    {
      _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
      _userVehicleHelper = _vehicleService.StaticInfo;
      CompleteInitialization();
    }

    /// <summary>
    /// With the vehicle helper, builds the handler and finishes the base initialization.
    /// </summary>
    private void CompleteInitialization()
    {
      if (_userVehicleHelper != null)
      {
        base.InitializeComponent(_screen, _descriptor);
        _econometerHandler = new EconometerHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
        Initialized = true;
      }

      // Runs after the handler is built; with no helper yet both blocks are skipped, and the ready
      // event calls this method again later.
      if (_userVehicleHelper != null && _descriptor.econometerNeedle.Pivot != null)
      {
        SetDefaultEconometerValues();
      }
    }

    protected override void SetInitialValues()
    {
      base.SetInitialValues();
      _econometerHandler.SetInitialValues();
    }

    /// <summary>
    /// Overwrites the descriptor's range each time it runs, so the needle then maps power between
    /// the engine settings' minPower and maxPower.
    /// </summary>
    private void SetDefaultEconometerValues()
    {
      _descriptor.econometerNeedle.MinValue = _userVehicleHelper.MotorVehicle.SerializedSettings.enginePowerSettings.minPower;
      _descriptor.econometerNeedle.MaxValue = _userVehicleHelper.MotorVehicle.SerializedSettings.enginePowerSettings.maxPower;
    }

    protected override void SubscribeToBus()
    {
      base.SubscribeToBus();

      if (_descriptor.econometerNeedle.Pivot)
        databus.SubscribeOnChangeValue(DataBusKey.EnginePower, OnEconometer);
    }

    protected override void UnsubscribeToBus()
    {
      base.UnsubscribeToBus();

      if (_descriptor.econometerNeedle.Pivot)
        databus.UnsubscribeOnChangeValue(DataBusKey.EnginePower, OnEconometer);
    }

    #endregion

    #region OnChangeValue

    private void OnEconometer(DataBusObject obj)
    {
      if (ObjectUtil.IsNull(_descriptor.econometerNeedle.Pivot)) return;

      // For example engine running with key state 0 moves the needle, while key state -1 ignores
      // the update.
      if (IsEngineRunning && KeyState >= 0)
      {
        _econometerHandler.SetEconometerNeedle(NeedleValueFor(DataBusKey.EnginePower));
      }
    }

    protected override void OnIgnitionKey(DataBusObject dataBusObject)
    {
      KeyState = (int) dataBusObject.Value;
      if (KeyState >= 0)
      {
        if (_descriptor.econometerNeedle.Pivot)
        {
          _econometerHandler.SetEconometerNeedle(NeedleValueFor(DataBusKey.EnginePower));
        }
      }

      else if (KeyState == -1)
        _econometerHandler.SetInitialValues();
    }

    /// <summary>
    /// Unlike the battery gauge, an engine stop here also resets the needle to its initial values.
    /// </summary>
    protected override void OnEngineRunning(DataBusObject dataBusObject)
    {
      IsEngineRunning = (bool) dataBusObject.Value;
      if (IsEngineRunning)
      {
        OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey,
          GetValue<int>(DataBusKey.IgnitionKey, DEFAULT_ZERO)));
      }
      else
        _econometerHandler.SetInitialValues();
    }

    #endregion
  }
}

/*
 * Drives a battery-level needle on a HUD panel from data bus changes, using the vehicle's static
 * info from the vehicle service. InitializeComponent stores the descriptor and screen and builds a
 * NeedleHandler. It then reads the static info at once, or waits for the service's ready event.
 * CompleteInitialization then runs the base initialization, creates the ElectricBatteryHandler and
 * sets Initialized. The needle follows battery updates only while the engine runs and the key
 * state is non-negative, and key state -1 returns it to its initial values.
 */
#region

using UnityEngine;
using VehicleDatabase;

#endregion

namespace TellaDor.HUD
{
  public class HCOM_ElectricBattery : GenericPanelHandler
  {
    private HDES_ElectricBattery _descriptor;

    protected NeedleHandler _needleHandler;
    private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
    private IHScreen _screen;

    #region Electric Battery

    /// <summary>
    /// Stays null until CompleteInitialization finds a vehicle helper.
    /// </summary>
    private ElectricBatteryHandler _electricBatteryHandler;

    #endregion

    #region Methods

    /// <summary>
    ///   Initializes all the components that conform the gauge.
    /// </summary>
    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
    {
      _descriptor = (HDES_ElectricBattery) descriptor;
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
    /// One-shot handler: it unsubscribes itself, so a later ready event does not reassign the
    /// helper. It builds the battery handler and finishes the initialization.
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
        _electricBatteryHandler = new ElectricBatteryHandler(_descriptor, coroutineService, _userVehicleHelper,
          _needleHandler);
        Initialized = true;
      }
    }

    protected override void SetInitialValues()
    {
      base.SetInitialValues();
      _electricBatteryHandler.SetInitialValues();
    }

    protected override void SubscribeToBus()
    {
      base.SubscribeToBus();

      // The subscription depends on the needle having a pivot, and UnsubscribeToBus tests the same
      // condition so the two stay paired.
      if (_descriptor.batteryNeedle.Pivot)
        databus.SubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
    }

    protected override void UnsubscribeToBus()
    {
      base.UnsubscribeToBus();

      if (_descriptor.batteryNeedle.Pivot)
        databus.UnsubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
    }

    #endregion

    #region OnChangeValue

    private void OnBatteryLevel(DataBusObject obj)
    {
      if (ObjectUtil.IsNull(_descriptor.batteryNeedle.Pivot)) return;

      // With the engine off or a negative key state the update is ignored; for example key state 1
      // with the engine running moves the needle to the mapped battery level.
      if (IsEngineRunning && KeyState >= 0)
      {
        _electricBatteryHandler.SetBatteryNeedle(NeedleValueFor(DataBusKey.BatteryLevel));
      }
    }

    /// <summary>
    /// Key state -1 resets the needle; any other negative value leaves it where it is.
    /// </summary>
    protected override void OnIgnitionKey(DataBusObject dataBusObject)
    {
      KeyState = (int) dataBusObject.Value;
      if (KeyState >= 0)
      {
        if (_descriptor.batteryNeedle.Pivot)
        {
          _electricBatteryHandler.SetBatteryNeedle(NeedleValueFor(DataBusKey.BatteryLevel));
        }
      }

      else if (KeyState == -1)
        _electricBatteryHandler.SetInitialValues();
    }

    protected override void OnEngineRunning(DataBusObject dataBusObject)
    {
      IsEngineRunning = (bool) dataBusObject.Value;
      if (IsEngineRunning)
      {
        // Re-runs the ignition logic with the current key state so the needle catches up as soon
        // as the engine starts; an engine stop changes nothing here.
        OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey,
          GetValue<int>(DataBusKey.IgnitionKey, DEFAULT_ZERO)));
      }
    }

    #endregion
  }
}

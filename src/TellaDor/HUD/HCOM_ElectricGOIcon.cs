/*
 * Controls a GO icon on an electric vehicle HUD from ignition and engine events. Initialization
 * waits for the vehicle service's static info only as a gate, because the ElectricGOIconHandler is
 * built from the descriptor and coroutine service alone. A positive key state shows the icon
 * steady and key state -1 resets it and records a key-off. Key state 0 after a key-off, or an
 * engine stop without one, starts the icon blinking.
 */
#region

using UnityEngine;
using VehicleDatabase;

#endregion

namespace TellaDor.HUD
{
  public class HCOM_ElectricGOIcon : GenericPanelHandler
  {
    private HDES_ElectricGOIcon _descriptor;
    private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
    private IHScreen _screen;

    private ElectricGOIconHandler _electricGOIconHandler;

    /// <summary>
    /// Set at key state -1 and cleared when a positive key state shows the icon; it decides whether
    /// key state 0 or an engine stop starts the blink.
    /// </summary>
    private bool keyOff;

    #region methods

    /// <summary>
    ///   Initializes all the components that conform the gauge.
    /// </summary>
    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
    {
      _descriptor = (HDES_ElectricGOIcon) descriptor;
      _screen = screen;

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


    protected override void SetInitialValues()
    {
      base.SetInitialValues();
      _electricGOIconHandler.SetInitialValues();
    }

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
        _electricGOIconHandler = new ElectricGOIconHandler(_descriptor, coroutineService);
        Initialized = true;
      }
    }

    #endregion

    #region OnChangeValue

    protected override void OnIgnitionKey(DataBusObject dataBusObject)
    {
      KeyState = (int) dataBusObject.Value;

      // Stops any blink first, then shows the icon steady.
      if (KeyState > 0)
      {
        if (_descriptor.gOIcon)
        {
          _electricGOIconHandler.GoBlinkerCoroutine(false);
          _electricGOIconHandler.SetActive(_descriptor.gOIcon, true);
          keyOff = false;
        }
      }
      else if (KeyState == 0 && keyOff)
      {
        if (_descriptor.gOIcon)
        {
          _electricGOIconHandler.GoBlinkerCoroutine(true);
        }
      }
      else if (KeyState == -1)
      {
        // Trace: key -1 sets keyOff, a following key 0 then starts the blink, and a later key 1
        // stops it and shows the icon steady.
        if (_descriptor.gOIcon)
          _electricGOIconHandler.GoBlinkerCoroutine(false);
        _electricGOIconHandler.SetInitialValues();
        keyOff = true;
      }
    }

    protected override void OnEngineRunning(DataBusObject dataBusObject)
    {
      IsEngineRunning = (bool) dataBusObject.Value;
      if (IsEngineRunning)
      {
        // Re-applies the current key state on engine start, which for a positive key stops the
        // blink and shows the icon.
        OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey,
          GetValue<int>(DataBusKey.IgnitionKey, DEFAULT_ZERO)));
      }
      else if (!IsEngineRunning && !keyOff && _descriptor.gOIcon)
      {
        _electricGOIconHandler.GoBlinkerCoroutine(true);
      }
    }

    #endregion
  }
}

/*
 * Controls a GO icon from telemetry-driven ignition and engine changes, gated on the remote
 * vehicle static info. Initialization runs inline in InitializeComponent and again in the
 * service-ready handler, with no shared helper between them. The icon shows steady when telemetry
 * reports a motor status of 1. It blinks at key state 0 after a key-off, or when the engine stops
 * without one, and resets at key state -1.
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
  public class HCOM_PI_ElectricGOIcon : GenericPanelHandlerPI
  {
    #region Injects

    [Inject] private IVehicleService _vehicleService;

    #endregion

    private HDES_ElectricGOIcon _descriptor;
    private IHScreen _screen;
    private VehicleDatabase.UserVehicleHelper _userVehicleHelper;


    private ElectricGOIconHandler _electricGOHandler;

    /// <summary>
    /// True after key state -1 and false once the icon is shown steady; it chooses between blinking
    /// and not at key state 0 and at engine stop.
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
        _userVehicleHelper = _vehicleService.RemoteStaticInfo;
      }
      else
      {
        _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
      }

      if (_userVehicleHelper != null)
       {
        _electricGOHandler = new ElectricGOIconHandler(_descriptor, coroutineService);
        base.InitializeComponent(screen, descriptor);
        Initialized = true;
      }
    }

    private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
    {
      _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
      _userVehicleHelper = _vehicleService.RemoteStaticInfo;
      if (_userVehicleHelper != null)
      {
        _electricGOHandler = new ElectricGOIconHandler(_descriptor, coroutineService);
        base.InitializeComponent(_screen, _descriptor);
        Initialized = true;
      }
    }
    
    protected override void SetInitialValues()
    {
      base.SetInitialValues();
      _electricGOHandler.SetInitialValues();
    }

    #endregion

    #region OnChangeValue

    protected override void OnIgnitionKey(int keyState)
    {
      KeyState = keyState;

      // Unlike the local GO icon, the steady state depends on the motor status reading rather than
      // a positive key state, and a motor status of 1 takes priority over every key state,
      // including -1.
      if (GetValue<int>(TelemetryId.MotorStatus, DEFAULT_ZERO) == 1)
      {
        if (_descriptor.gOIcon)
        {
          _electricGOHandler.GoBlinkerCoroutine(false);
          _electricGOHandler.SetActive(_descriptor.gOIcon, true);
          keyOff = false;
        }
      }
      else if (KeyState == 0 && keyOff)
      {
        if (_descriptor.gOIcon)
        {
          _electricGOHandler.GoBlinkerCoroutine(true);
        }
      }
      else if (KeyState == -1)
      {
        if (_descriptor.gOIcon)
          _electricGOHandler.GoBlinkerCoroutine(false);
        _electricGOHandler.SetInitialValues();
        keyOff = true;
      }
    }

    protected override void OnEngineRunning(bool isEngineRunning)
    {
      IsEngineRunning = isEngineRunning;
      if (IsEngineRunning)
      {
        // On engine start the ignition logic runs again with the current key, and the motor status
        // check inside it decides whether the icon turns steady.
        OnIgnitionKey(GetValue<int>(TelemetryId.IgnitionKey, DEFAULT_ZERO));
      }
      else if (!IsEngineRunning && !keyOff && _descriptor.gOIcon)
      {
        _electricGOHandler.GoBlinkerCoroutine(true);
      }
    }
  
    #endregion
  }
}

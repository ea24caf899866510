/*
 * Fires an infraction when the main vehicle's absolute speed in km/h goes above a limit that is
 * chosen once the vehicle is ready. Init only subscribes to the vehicle-ready notification.
 * OnVehicleReady picks the limit, builds the edge filter and then enables the component, so Update
 * does nothing before that.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
  public class SettedSpeedLimitInfraction : InfractionMonobehaviour
  {
    [SerializeField] private int speedLimit;
    
    private VehicleDynamics.IVehicleService vehicleService;
    private VehicleDynamics.IVehicleRigidbody vehicleRigidbody;
    private FilteredSignalEdge flankedSettedSpeedLimit;

    [Inject]
    private void Inject(VehicleDynamics.IVehicleService vehicleService)
    {
      enabled = false;
      this.vehicleService = vehicleService;
    }

    public override void Init()
    {
      this.vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
      vehicleRigidbody = this.vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
      IStaticInfo vehicleStaticInfo = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IStaticInfo>();
      // A per-vehicle MaxSpeedInfractionLimit is used unless the component is missing or the value
      // is 0. For example, a value of 0 falls back to the motor vehicle's serialized SpeedLimit.
      // Both branches overwrite the inspector value of speedLimit.
      if (vehicleStaticInfo != null && vehicleStaticInfo.MaxSpeedInfractionLimit != 0)
      {
        speedLimit = vehicleStaticInfo.MaxSpeedInfractionLimit;
      }
      else
      {
        speedLimit = vehicleService.StaticInfo.MotorVehicle.SerializedSettings.SpeedLimit;
      }
      flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
      flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;
      enabled = true;
      _initialized = true;
      
    }
    
    private void OnSettedSpeedLimitDetected()
    {
      FireInfractionEvent();
    }


    private void Update()
    {
      if (!_initialized) return;
      // The comparison is strict: with a limit of 90, 90 km/h is not an infraction but 90.1 is.
      bool infraction = Mathf.Abs(vehicleRigidbody.SpeedInKilometersPerHour()) > speedLimit;
      flankedSettedSpeedLimit.Update(infraction);
    }
    
    public override bool IsInfringing()
    {
      return flankedSettedSpeedLimit != null && flankedSettedSpeedLimit.RawSignal;
    }
    
    public override void Dispose()
    {
      if (_initialized)
      {
        flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;
      }
      base.Dispose();
    }
  }
  
}

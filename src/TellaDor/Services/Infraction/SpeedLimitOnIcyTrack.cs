/*
 * Raises an infraction when the main vehicle's absolute speed exceeds _maxSpeedAllowedOnIce (20
 * km/h by default) while the weather is ICY. The weather flag is read from the current environment
 * configuration at Init and refreshed on every later configuration event. The rigidbody and edge
 * filter arrive through the vehicle-ready callback, and Update runs the check only once both
 * inputs allow it.
 */
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
  public class SpeedLimitOnIcyTrack : InfractionMonobehaviour
  {
    [SerializeField] private float _maxSpeedAllowedOnIce = 20f;

    private IEnvironmentService _environmentService;
    private VehicleDynamics.IVehicleService _vehicleService;
    private VehicleDynamics.IVehicleRigidbody _vehicleRigidbody;
    private FilteredSignalEdge _flankedSettedSpeedLimit;
    private bool _icyEnabled = false;

    [Inject]
    private void Inject(VehicleDynamics.IVehicleService vehicleService, ITrafficService trafficService, IEnvironmentService environmentService)
    {
      enabled = false;
      _environmentService = environmentService;
      _vehicleService = vehicleService;
    }

    public override bool IsInfringing()
    {
      return _flankedSettedSpeedLimit != null && _flankedSettedSpeedLimit.RawSignal;
    }

    public override void Init()
    {
      _vehicleService.SubscribeVehicleReady(OnVehicleReady);
      _environmentService.OnEnvConfiguration += EnviroConfigHandler;
      // Applies the configuration already present at Init, so the flag does not depend on a later
      // OnEnvConfiguration event arriving.
      EnviroConfigHandler(_environmentService.EnvironmentConfig);
    }
    
    private void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
    {
      _icyEnabled = environmentconfiguration.CurrentWeather == EnvironmentParams.TWeather.ICY;
    }

    private void Update()
    {
      if (!_initialized || !_icyEnabled) return;
      // For example, at 25 km/h on ice the condition is true, at exactly 20 km/h it is false, and
      // with any other weather the filter gets no input.
      bool infraction = Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) > _maxSpeedAllowedOnIce;
      _flankedSettedSpeedLimit.Update(infraction);
    }
    
    private void OnVehicleReady()
    {
      _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
      _flankedSettedSpeedLimit = new FilteredSignalEdge(0, 0);
      _flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;
      enabled = true;
      _initialized = true;
    }
    
    private void OnSettedSpeedLimitDetected()
    {
      FireInfractionEvent();
    }

    public override void Dispose()
    {
      if (_initialized)
      {
        _flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;
        _environmentService.OnEnvConfiguration -= EnviroConfigHandler;
      }
      base.Dispose();
    }
  }
}

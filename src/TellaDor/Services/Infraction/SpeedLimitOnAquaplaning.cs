/*
 * Raises an infraction when the main vehicle goes faster than _maxSpeedAllowedOnAquaplaning (50
 * km/h by default) while the current environment configuration includes an AquaplaningModifier.
 * Two separate inputs must both arrive. The vehicle-ready callback builds the edge filter and
 * enables the component, and each environment configuration event sets _aquaplaningEnabled. Until
 * a configuration carrying the modifier has been received, the check is skipped.
 */
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using UnityEngine;
using Zenject;
using System.Linq;

namespace TellaDor.Services.Infraction
{
  public class SpeedLimitOnAquaplaning : InfractionMonobehaviour
  {
    [SerializeField] private float _maxSpeedAllowedOnAquaplaning = 50;

    private IEnvironmentService _environmentService;
    private VehicleDynamics.IVehicleService _vehicleService;
    private VehicleDynamics.IVehicleRigidbody _vehicleRigidbody;
    private FilteredSignalEdge _flankedSettedSpeedLimit;
    private bool _aquaplaningEnabled = false;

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
    }

    private void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
    {
      // Any modifier of that type enables the check. A configuration with none of them, including
      // an empty list, turns the check off again.
      _aquaplaningEnabled = environmentconfiguration.ModifiersApplied.Any(p => p is AquaplaningModifier);
    }


    private void Update()
    {
      // While aquaplaning is off, the filter receives no input at all, rather than a false value.
      if (!_initialized || !_aquaplaningEnabled) return;
      bool infraction = Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) > _maxSpeedAllowedOnAquaplaning;
      _flankedSettedSpeedLimit.Update(infraction);
    }
    private void OnVehicleReady()
    {
      _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
      _flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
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

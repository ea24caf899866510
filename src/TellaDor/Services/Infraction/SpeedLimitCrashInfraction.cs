/*
 * Flags driving too fast near a stopped vehicle. Each frame it asks the perception controller
 * whether any entity tagged VehicleStoppedOnRoad lies within Distance, and it checks whether speed
 * exceeds _maxSpeedAllowed. The tag list, rigidbody and edge filter are only set in
 * OnVehicleReady, which is why Update waits for _initialized.
 */
using System.Collections.Generic;
using VehicleDynamics;
using UnityEngine;
using Zenject;
using Perception;

namespace TellaDor.Services.Infraction
{
  public class SpeedLimitCrashInfraction : InfractionMonobehaviour
  {
    [SerializeField] private float Distance;
    [SerializeField] private float _maxSpeedAllowed;
    
    private VehicleDynamics.IVehicleService _vehicleService;
    private IVehiclePerceptionController _vehiclePerception;
    private FilteredSignalEdge crashDetected;
    /// <summary>
    /// Passed unchanged to every HasEntitiesOfTypesAround call.
    /// </summary>
    private readonly Vector2 vector = new Vector2(0, 180);
    private List<Tags> _tagsToCheck;
    private VehicleDynamics.IVehicleRigidbody _vehicleRigidbody;

    [Inject]
    private void Inject(VehicleDynamics.IVehicleService vehicleService)
    {
      enabled = false;
      _vehicleService = vehicleService;
    }

    public override void Init()
    {
      _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
      _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnCrashDetected()
    {
      FireInfractionEvent();
    }
    void Update()
    {
      if (!_initialized)
        return;
      // Distance is passed twice, and both conditions must hold in the same frame. Speed is
      // compared signed here, without the Mathf.Abs that the other speed checks use.
      var infraction =  _vehiclePerception.HasEntitiesOfTypesAround(_tagsToCheck,
                         vector, Distance, Distance,0) && 
                       _vehicleRigidbody.SpeedInKilometersPerHour() > _maxSpeedAllowed;
      crashDetected.Update(infraction);
    }

    private void OnVehicleReady()
    {
      _tagsToCheck = new List<Tags>{Tags.VehicleStoppedOnRoad};
      _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
      crashDetected = new FilteredSignalEdge(0.1f, 0.1f);
      crashDetected.OnHigh += OnCrashDetected;
      enabled = true;
      _initialized = true;
    }

    public override bool IsInfringing() { return crashDetected != null && crashDetected.RawSignal; }
    public override void Dispose()
    {
      if (_initialized)
      {
        crashDetected.OnHigh -= OnCrashDetected;
      }
      base.Dispose();
    }
  }
}

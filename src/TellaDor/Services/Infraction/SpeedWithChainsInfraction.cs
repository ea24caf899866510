/*
 * Fires an infraction when the pickup's chains are active and its speed goes above 50 km/h. Init
 * looks up the UserVehiclePickup component and the rigidbody straight away, so the main vehicle
 * must already exist when Init is called. Each frame the combined condition passes through an edge
 * filter, whose OnHigh raises the event.
 */
using VehicleDynamics;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
  public class SpeedWithChainsInfraction : InfractionMonobehaviour
  {
    private VehicleDynamics.IVehicleService vehicleService;
    private FilteredSignalEdge flankedChains;
    private UserVehiclePickup userVehicle;
    private VehicleDynamics.IVehicleRigidbody vehicleRigidbody;

    [Inject]
    private void Inject(VehicleDynamics.IVehicleService vehicleService)
    {
      this.vehicleService = vehicleService;
      enabled = false;
    }

    public override void Init()
    {
      userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>();
      vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
      flankedChains = new FilteredSignalEdge(0.1f, 0.1f);
      flankedChains.OnHigh += OnChains;
      enabled = true;
      _initialized = true;
    }

    void Update()
    {
        if (!_initialized) return;
       
      // Speed is compared without Mathf.Abs, and exactly 50 km/h does not count.
      bool infraction = userVehicle.activeChains && vehicleRigidbody.SpeedInKilometersPerHour() > 50;
      flankedChains.Update(infraction);
    }

    void OnChains()
    {
      FireInfractionEvent();
    }

    public override bool IsInfringing() { return flankedChains != null && flankedChains.RawSignal; }

    public override void Dispose()
    {
      if (_initialized)
      {
        flankedChains.OnHigh -= OnChains;
      }

      base.Dispose();
    }
  }
}

/*
 * Fires an infraction while the vehicle's DeformableTerrainsCargoManager reports unloading outside
 * its right zone. When the main vehicle has no such component, Init returns early and leaves the
 * component uninitialized. In that case Update does nothing, IsInfringing returns false and
 * Dispose skips the unsubscription.
 */
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction {
  public class UnloadInWrongPlaceInfraction : InfractionMonobehaviour
  {
    private float prevCargo;
    private FilteredSignalEdge flankedUnloadInWrongPlace;
    private VehicleDynamics.IVehicleService vehicleService;
    private DeformableTerrainsCargoManager DMCargoManager;

    [Inject]
    private void Inject(VehicleDynamics.IVehicleService vehicleService)
    {
      this.vehicleService = vehicleService;
    }

    public override void Init()
    {

      DMCargoManager = vehicleService.MainVehicle.GetComponentInVehicle<DeformableTerrainsCargoManager>();
      if(DMCargoManager == null) return;
      flankedUnloadInWrongPlace = new FilteredSignalEdge(0, 0);
      flankedUnloadInWrongPlace.OnHigh += OnUnloadInWrongPlaceDetected;
      enabled = true;
      _initialized = true;
    }

    private bool InUnloadingInWrongZone()
    {
      // Both parts are read fresh each frame. Unloading in the right zone, or being in the wrong
      // zone without unloading, is not flagged.
      return DMCargoManager.IsUnloading && !DMCargoManager.IsInRightZone();
    }
    
  
    private void OnUnloadInWrongPlaceDetected()
    {
      FireInfractionEvent();
    }
    
    void Update()
    {
        if (!_initialized)
              return;
      
        bool unloadInWrongPlace = InUnloadingInWrongZone();
        flankedUnloadInWrongPlace.Update(unloadInWrongPlace);
    }

    public override bool IsInfringing() {  return flankedUnloadInWrongPlace != null && flankedUnloadInWrongPlace.RawSignal; }
    
    public override void Dispose()
    {
      if (_initialized && flankedUnloadInWrongPlace != null)
      {
        flankedUnloadInWrongPlace.OnHigh -= OnUnloadInWrongPlaceDetected;
      }

      base.Dispose();
    }
  }
}

/*
 * Fires an infraction when the ignition key is Off and the handbrake is not engaged. Init takes
 * the input and the ignition controller from the main vehicle's interior components, builds the
 * edge filter with (1f, 1f) and only then enables the component. Update feeds the combined
 * condition every frame.
 */
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
  public class TurningOffWithoutHandBrakeInfraction : InfractionMonobehaviour
  {
    private IVehicleInput _input;
    private IIgnitionController _ignitionController;
    private VehicleDynamics.IVehicleService _vehicleService;
    private FilteredSignalEdge _flankedParkingWithoutHandbrake;

    
    #region Implementation


    [Inject]
    private void Inject(VehicleDynamics.IVehicleService vehicleService)
    {
      enabled = false;
      _vehicleService = vehicleService;
    }

    public override void Init()
    {
      var _vehicleDynamics = _vehicleService.MainVehicle.Dynamics;
      _input = _vehicleDynamics.GetInteriorComponent<IVehicleInput>();
      _ignitionController = _vehicleDynamics.GetInteriorComponent<IIgnitionController>();

      _flankedParkingWithoutHandbrake = new FilteredSignalEdge(1f, 1f);
      _flankedParkingWithoutHandbrake.OnHigh += OnParkingWithoutHandbrakeDetected;
      
      enabled = true;
      _initialized = true;
    }

    private void OnParkingWithoutHandbrakeDetected()
    {
      FireInfractionEvent();
    }

    void Update()
    {
      if (!_initialized) return;
      
      bool hasHandbrake = _input.IsHandbrake();
      // Any other key state clears the condition. Applying the handbrake after switching off also
      // clears it.
      bool hasParkingWithoutHandbrakeInfraction = _ignitionController.KeyStatus == IgnitionState.Off && !hasHandbrake;
      
      _flankedParkingWithoutHandbrake.Update(hasParkingWithoutHandbrakeInfraction);
      
    }

    public override bool IsInfringing()
    {
      return _flankedParkingWithoutHandbrake != null && _flankedParkingWithoutHandbrake.RawSignal;
    }

    public override void Dispose()
    {
      if (_initialized)
      {
        _flankedParkingWithoutHandbrake.OnHigh -= OnParkingWithoutHandbrakeDetected;
      }

      base.Dispose();
    }
    

    #endregion
  }
}

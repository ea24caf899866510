/*
 * Cargo container whose capacity and load are tied to the main vehicle's cargo component.
 * Injection disables it until the vehicle service reports the vehicle ready. Then capacity becomes
 * payload times the multiplier, the component turns on, and each completed spawn empties it. Every
 * real cargo change is pushed to the vehicle as a ratio and raised through both events.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class VehicleCargoContainer : CCargoContainer
{
  [SerializeField] private float fakeCargomultiplier = 1f;

  public delegate void RatioVariation(float previousRatio, float newRatio);
  public event RatioVariation OnRatioVariation = delegate { };

  public delegate void CargoVariation(float previousRatio, float newRatio, float maxCargo);
  public event CargoVariation OnCargoVariation = delegate { };

  private bool vehiceReady;
  protected ICargo cargoManager;

  IVehicleService vehicleService;

  [Inject]
  void Init(IVehicleService vehicleService)
  {
    this.vehicleService = vehicleService;
    enabled = false;
    vehicleService.SubscribeVehicleReady(OnVehicleReady);
  }

  protected void OnVehicleReady()
  {
    cargoManager = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ICargo>();

    maxCargo = cargoManager.Payload * fakeCargomultiplier;
    // Set before enabling, because enabling runs OnEnable, which pushes the ratio only once this
    // flag is true.
    vehiceReady = true;
    enabled = true;
    vehicleService.OnCompletedSpawn += OnRespawn;
  }

  public override void SetCargo(float newCargo)
  {
    // Unchanged values return early, so listeners see only real changes.
    if (newCargo != cargo)
    {
      var prevRatio = ratio;
      var prevCargo = cargo;
      base.SetCargo(newCargo);
      cargoManager.SetLoadPercentage(ratio);
      OnRatioVariation(prevRatio, ratio);
      OnCargoVariation(prevCargo, cargo, maxCargo);
    }
  }

  private void OnEnable()
  {
    if (vehiceReady && cargoManager != null)
      cargoManager.SetLoadPercentage(ratio);
  }

  void OnRespawn()
  {
    SetCargo(0);
  }

  private void OnDestroy()
  {
    vehicleService.OnCompletedSpawn -= OnRespawn;
  }
}

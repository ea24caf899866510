/*
 * Forwards vehicle-spawn input codes to the spawner service. Eight codes request a spawn at a
 * numbered slot, and two request a spawn at a signed distance. Init builds one wrapper per slot,
 * IsReady mirrors the service, and Tick hands each code and its delegate to CheckInputAndDo.
 */
using Zenject;

using TellaDor.Services;
using System;

public class SpawnInput : BasicPIInputProxy {

  /// <summary>
  /// The behind spawn uses a negative distance and the in-front spawn a positive one; both go to
  /// NetRequestSpawnAtDistance unchanged.
  /// </summary>
  private const float BehindDistance = -30f;
  private const float InFrontDistance = 50f;

  [Inject]
  private IVehicleSpawnerService _vehicleSpawnerService;

  private Action spawnAt1, spawnAt2, spawnAt3, spawnAt4, spawnAt5, spawnAt6, spawnAt7, spawnAt8;

  protected override void Init() {
    // Slot numbers run from 1 to 8 and match the SPAWN_1 to SPAWN_8 codes one for one.
    spawnAt1 = () => _vehicleSpawnerService.RequestSpawnAt(1);
    spawnAt2 = () => _vehicleSpawnerService.RequestSpawnAt(2);
    spawnAt3 = () => _vehicleSpawnerService.RequestSpawnAt(3);
    spawnAt4 = () => _vehicleSpawnerService.RequestSpawnAt(4);
    spawnAt5 = () => _vehicleSpawnerService.RequestSpawnAt(5);
    spawnAt6 = () => _vehicleSpawnerService.RequestSpawnAt(6);
    spawnAt7 = () => _vehicleSpawnerService.RequestSpawnAt(7);
    spawnAt8 = () => _vehicleSpawnerService.RequestSpawnAt(8);
  }

  protected override bool IsReady() => _vehicleSpawnerService.IsServiceReady;
  
  protected override void Tick() {
    CheckInputAndDo((int) ActionControl.SPAWN_1, spawnAt1);
    CheckInputAndDo((int) ActionControl.SPAWN_2, spawnAt2);
    CheckInputAndDo((int) ActionControl.SPAWN_3, spawnAt3);
    CheckInputAndDo((int) ActionControl.SPAWN_4, spawnAt4);
    CheckInputAndDo((int) ActionControl.SPAWN_5, spawnAt5);
    CheckInputAndDo((int) ActionControl.SPAWN_6, spawnAt6);
    CheckInputAndDo((int) ActionControl.SPAWN_7, spawnAt7);
    CheckInputAndDo((int) ActionControl.SPAWN_8, spawnAt8);
    CheckInputAndDo((int) ActionControl.SPAWN_IN_FRONT, SpawnInFront);
    CheckInputAndDo((int) ActionControl.SPAWN_BEHIND, SpawnBehind);
  }

  private void SpawnBehind() {
    _vehicleSpawnerService.NetRequestSpawnAtDistance(BehindDistance);
  }

  private void SpawnInFront(){
    _vehicleSpawnerService.NetRequestSpawnAtDistance(InFrontDistance);
  }
}

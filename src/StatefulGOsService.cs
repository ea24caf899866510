/*
 * Resets every StatefulGODescriptor in the scene each time the vehicle service starts a spawn.
 * After injection it waits for the vehicle to be ready, then subscribes to OnStartSpawn.
 * InitializeInScene collects the descriptors, OnExerciseEndInScene unsubscribes, and
 * FinalizeInScene drops the list.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

public class StatefulGOsService : IStatefulGOsService, ISceneService, IService
{
    private IVehicleService _vehicleService;
    private List<StatefulGODescriptor> _stateFullGOs;

    public string ServiceName { get; private set; }

    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    /// <summary>
    /// Called by Zenject after construction; the subscription to OnStartSpawn waits until the
    /// vehicle service reports ready.
    /// </summary>
    [Inject]
    private void ResolveDependencies(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        _vehicleService.OnStartSpawn += HandleOnStartSpawn;
    }

    private void HandleOnStartSpawn()
    {
        // A spawn before InitializeInScene or after FinalizeInScene finds no list and does
        // nothing.
        if (_stateFullGOs == null) return;
        foreach (var statefulGO in _stateFullGOs)
        {
            statefulGO.Respawn();
        }
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // FindObjectsOfType returns only active objects, so a descriptor whose object is inactive
        // at this point is never respawned.
        var statefulGOs = UnityEngine.Object.FindObjectsOfType<StatefulGODescriptor>();
        _stateFullGOs = new List<StatefulGODescriptor>(statefulGOs.Length);
        for (int i = 0; i < statefulGOs.Length; i++)
        {
            _stateFullGOs.Add(statefulGOs[i]);
        }
        IsServiceReady = true;
        // Signal when service is ready
        if (OnServiceReady != null) OnServiceReady(this);
    }

    public void FinalizeInScene()
    {
        if (_stateFullGOs != null) _stateFullGOs.Clear();
        _stateFullGOs = null;
    }

    public void OnExerciseEndInScene()
    {
        if (_vehicleService != null)
        {
            _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
        }
    }
}

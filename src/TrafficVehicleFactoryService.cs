/*
 * Scene service that builds a TrafficVehicleFactory and creates traffic vehicles from a serialized
 * list of piece collections. InitializeInScene reports a duplicate instance through
 * OnServiceFailed. Otherwise it builds the factory from the injected services and starts its
 * setup, with OnFactoryLoaded as the completion callback that reports readiness or a database
 * failure. Create resolves a collection by id and hands it to the factory. FinalizeInScene
 * disposes every collection and discards the list, so Create cannot be used after it.
 */
using TellaDor;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleFactory;
using Zenject;


public class TrafficVehicleFactoryService : MonoService, ITrafficVehicleFactoryService
{
    [Inject] private IGameObjectCreationService _gameObjectCreationService = null;
    [Inject] private DiContainer _container = null;
    [Inject] private TellaDor.Configuration.IConfiguration _configuration;
    private TrafficVehicleFactory _trafficVehicleFactory;

    [SerializeField] private List<TrafficVehiclePieceCollection> _trafficvehicles;

    public TrafficVehicleFactory TrafficVehicleFactory { get => _trafficVehicleFactory; }
    public List<TrafficVehiclePieceCollection> trafficVehicles => _trafficvehicles;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if (CheckInstance())
        {
            OnServiceFailed?.Invoke(this, (int)ServiceErrors.INSTANCE_FAILED, (int)TInitializationPhase.BEFORE_EXERCISE, $"Service {ServiceName} has been instanced twice");
            // Returning here leaves _trafficVehicleFactory unassigned for this instance.
            return;
        }

        this._trafficVehicleFactory = new TrafficVehicleFactory(_gameObjectCreationService, _container, _configuration);
        _trafficVehicleFactory.Setup(_gameObjectCreationService, OnFactoryLoaded);        
    }

    public void OnExerciseEndInScene()
    {
        // Marks the service ready at exercise end without checking the factory.
        IsServiceReady = true;
    }

    public void FinalizeInScene()
    {
        foreach (TrafficVehiclePieceCollection item in _trafficvehicles)
        {
            item.Dispose();
        }

        _trafficvehicles.Clear();
        // After this the list reference is null, and any later Create or FinalizeInScene call
        // would dereference it.
        _trafficvehicles = null;
    }

    public void Create(TrafficVehicleInfo.Id vehicleId, Action<GameObject> onVehicleCreated)
    {
        // First collection whose Id matches wins when the list holds duplicates.
        TrafficVehiclePieceCollection vehicle = _trafficvehicles.FirstOrDefault(item => item.Id == vehicleId);
        if (ObjectUtil.IsNull(vehicle))
        {
            string vehicleMessage = "Vehicle " + vehicleId + " not found in traffic vehicle factory";
            Debug.LogError(ServiceName + vehicleMessage + " Loading Default Vehicle!");
            // Falls back to the first configured vehicle, which requires the list to hold at least
            // one entry.
            vehicle = _trafficvehicles[0];
        }
        _trafficVehicleFactory.Create(vehicle, onVehicleCreated);
    }

    /// <summary>
    /// Completion callback given to Setup. When the stored factory reports ready, it sets
    /// IsServiceReady and raises OnServiceReady. Otherwise it clears the flag and raises
    /// OnServiceFailed with a database error in the before-exercise phase.
    /// </summary>
    private void OnFactoryLoaded(BaseTrafficVehicleFactory vehicleFactory)
    {
        // Check DBs
        if (_trafficVehicleFactory.IsReady())
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
        else
        {
            IsServiceReady = false;
            OnServiceFailed?.Invoke(this, (int)ServiceErrors.DATABASE, (int)TInitializationPhase.BEFORE_EXERCISE, "TrafficVehicles Database error found. It could not find the necessary vehicles");
        }
    }

    public override event ServiceReady OnServiceReady;

    public override event ServiceInitializationFailed OnServiceFailed;
}

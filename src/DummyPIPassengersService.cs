/*
 * Passenger-info service that only tracks readiness. InitializeInScene ignores its configuration,
 * sets IsServiceReady and raises OnServiceReady at once if a handler is attached. Finalize and
 * exercise-end calls do nothing. BusSystemAvailable has no setter, so it keeps its default of
 * false.
 */
using System;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using Zenject;

public class DummyPIPassengersService : IPIPassengersService
{
    #region IPassengersService implementation

    public string ServiceName { get { return "DummyPIPassengersService"; } }
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;

    public event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        IsServiceReady = true;
        if(ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public void FinalizeInScene()
    {
    }

    public void OnExerciseEndInScene()
    {

    }

    public event Action OnNetReleaseAllPassengersRequests;
    public event Action<PassengerType> OnNetRequestBusStop;
    public event Action<PassengerType> OnNetUploadRequested;

    public bool BusSystemAvailable { get; }

    #endregion
}

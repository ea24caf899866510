/*
 * Passenger service that only tracks readiness. InitializeInScene ignores its configuration, sets
 * IsServiceReady and raises OnServiceReady at once if a handler is attached. Every query reports
 * no request with false and no selected bus stop with null. The request, finalize and reset calls
 * do nothing, so callers see a system where passengers never ask to stop.
 */
using System;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using Zenject;

public class DummyPassengersService : IPassengersService
{
    #region IPassengersService implementation

    public string ServiceName { get { return "DummyPassengersService"; } }
    /// <summary>
    /// The setter is private, so readiness can only become true through InitializeInScene, and
    /// nothing here sets it back.
    /// </summary>
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;

    public event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        IsServiceReady = true;
        // The null check skips the raise when no one is subscribed. A listener added after this
        // call never hears it, so it has to read IsServiceReady instead.
        if(ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public void FinalizeInScene()
    {
    }

    public void OnExerciseEndInScene()
    {

    }

    public void ReleaseAllPassengersRequests(bool force = false)
    {
    }

    public void RequestBusStop(PassengerType passengerType)
    {
    }

    public void UploadRequested(PassengerType passengerType)
    {
    }

	public event Action OnReleaseAllPassengersRequests;
	public event Action<PassengerType> OnUnboardPassengersRequest;
	public event Action<PassengerType> OnBoardPassengersRequest;
	public event Action<PassengerType> OnReleaseUnboardPassengersRequest;
	public event Action OnStartFlow;
	public event Action OnFinishFlow;
	public event Action<PassengerType> OnBoardingStart;
	public event Action<PassengerType> OnBoardingCompleted;
	public event Action<PassengerType> OnUnboardingStart;
	public event Action<PassengerType> OnUnboardingCompleted;

	public bool IsStopRequested(PassengerType type)
	{
		return false;
	}

	public bool IsUploadStopRequested(PassengerType type)
	{
		return false;
	}

	public bool AnyRequest(){
		return false;	
	}
    /// <summary>
    /// Callers always get null here, so any code using the descriptor must handle its absence.
    /// </summary>
    public BusStopPassengersDescriptor GetSelectedBusStop()
    {
        return null;
    }

	public void ResetAll()
	{
	}

    #endregion
}

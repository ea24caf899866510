/*
 * Runs two injected lists of passenger managers through a scene's lifetime. InitializeInScene
 * calls Init on each manager in the first list, in list order. It then marks the service ready and
 * raises OnServiceReady. From then on, each Update call polls every manager in the second list.
 * FinalizeInScene calls Finish on the first list. The exercise configuration passed in is not
 * read.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.Managers;
using Zenject;

public class BasicPassengersService : MonoService, IPassengersService
{
    #region properties

    public override string ServiceName { get { return "DummyPassengersService"; } }

    #endregion

    #region IPassengersService implementation

	/// <summary>
	/// Zenject calls this with every bound implementation of each interface. The lists are kept as
	/// given, so InitializeInScene and Update both depend on injection having already run.
	/// </summary>
	[Inject]
	private void Inject(List<IPassengersServiceManager> initManagers, List<IPassengersServiceUpdateManager> updateManagers)
	{
		initializableManagers = initManagers;
		updateableManagers = updateManagers;
	}

	public override event ServiceReady OnServiceReady;

    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
		// All managers are initialized before readiness is flagged, so a listener of
		// OnServiceReady sees every one of them initialized.
		foreach(IPassengersServiceManager initializableManag in initializableManagers)
		{
			initializableManag.Init ();
		}

		// Setting the flag opens the gate in Update; until this line runs, no update manager is
		// polled.
		IsServiceReady = true;

		if(ObjectUtil.IsNotNull(OnServiceReady))
			OnServiceReady(this);
    }

    public void FinalizeInScene()
    {
		//Regular Managers
		foreach(IPassengersServiceManager pasManager in initializableManagers)
		{
			// Finish runs in the same list order as Init, and only for the initialization list.
			pasManager.Finish ();
		}
    }

    private void Update()
    {
        // The guard stops update managers from being polled before InitializeInScene has run the
        // Init calls.
        if (IsServiceReady == false)
            return;

		foreach(IPassengersServiceUpdateManager uptManager in updateableManagers)
		{
			uptManager.OnUpdate ();
		}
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

	public bool AnyRequest()
	{
		return false;
	}

	public BusStopPassengersDescriptor GetSelectedBusStop()
	{
		return null;
	}

	private List<IPassengersServiceManager> initializableManagers;
	private List<IPassengersServiceUpdateManager> updateableManagers;

	public void ResetAll()
	{
	}
    #endregion
}

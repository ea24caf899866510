/*
 * Declares the scene service for bus-stop passenger flow. Stop and upload requests are made and
 * queried per PassengerType. Events then announce board and unboard requests, the start and
 * completion of boarding and unboarding, and the start and finish of the flow.
 * ReleaseAllPassengersRequests takes a force flag that defaults to false.
 */
using TellaDor.Services.Passengers;
using UnityEngine;

namespace TellaDor.Services
{
	public interface IPassengersService : ISceneService
	{
		void ReleaseAllPassengersRequests(bool force = false);
		void RequestBusStop(PassengerType passengerType);
        void UploadRequested(PassengerType passengerType);

        event System.Action OnReleaseAllPassengersRequests;
        event System.Action<PassengerType> OnUnboardPassengersRequest;
        event System.Action<PassengerType> OnBoardPassengersRequest;
        event System.Action<PassengerType> OnReleaseUnboardPassengersRequest;
		event System.Action OnStartFlow;
		event System.Action OnFinishFlow;

		bool IsStopRequested(PassengerType type);
        bool IsUploadStopRequested(PassengerType type);
		bool AnyRequest();
        event System.Action<PassengerType> OnBoardingStart;
        event System.Action<PassengerType> OnBoardingCompleted;
        event System.Action<PassengerType> OnUnboardingStart;
        event System.Action<PassengerType> OnUnboardingCompleted;

        BusStopPassengersDescriptor GetSelectedBusStop();
        void ResetAll();
	}
}

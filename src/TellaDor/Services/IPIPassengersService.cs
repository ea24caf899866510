/*
 * Declares a scene service that raises network passenger release, stop and upload requests and
 * reports whether the bus system is available.
 */
using TellaDor.Services.Passengers;
using UnityEngine;

namespace TellaDor.Services
{
	public interface IPIPassengersService : ISceneService
	{
		event System.Action OnNetReleaseAllPassengersRequests;
        event System.Action<PassengerType> OnNetRequestBusStop;
        event System.Action<PassengerType> OnNetUploadRequested;

		bool BusSystemAvailable { get; }
    }
}

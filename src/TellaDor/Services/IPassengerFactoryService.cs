/*
 * Declares a scene factory that hands out prop descriptors or passengers by PassengerType, takes
 * them back by release or destruction, lists passengers and provides the wheelchair object.
 */
using TellaDor.Services.Passengers;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
	public interface IPassengerFactoryService : ISceneService
	{
		PassengerDescriptor AcquirePropPassenger(PassengerType type);
		IPassenger AcquirePassenger(PassengerType type);
		void ReleasePassenger(IPassenger passenger);
		void DestroyPassenger(PassengerDescriptor passenger);
		List<string> GetPassengers();
		List<PassengerDescriptor> GetAllPassengers();
		GameObject GetWheelchair();
	}
}

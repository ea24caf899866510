/*
 * Declares the bus's passenger set, adding per-type unboarding start and completion events and a
 * dispose call to the handicapped-aware passenger contract.
 */
using System;
using TellaDor.Services.Passengers.Managers;
using TellaDor.Services.SceneryService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public interface IBusPassengers : IPassengersWithHandicapped, IPassengersServiceManager
    {
        event Action<PassengerType> OnUnboardingStart;
        event Action<PassengerType> OnUnboardingCompleted;

        void Dispose();
    }
}

/*
 * Declares the passengers waiting at one stop, with calls to mark the stop near, hide it and
 * dispose it, and boarding events per passenger type.
 */
using TellaDor.Services.Passengers.Managers;
using TellaDor.Services.SceneryService;
using System;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public interface IBusStopPassengers : IPassengersWithHandicapped
    {
        void SetNear();
        void BecomeInvisible();
        void Dispose();
        event Action<PassengerType> OnBoardingStart;
        event Action<PassengerType> OnBoardingCompleted;
    }
}

/*
 * Declares a passenger flow that unboards and boards and can be forced to flow, start or complete.
 * It raises start and finish events and per-type boarding and unboarding events.
 */
using System;

namespace TellaDor.Services.Passengers
{
    public interface IPassengersFlow
    {
        void Unboard();
        void Board();
        void ForceFlow();
        void ForceStart();
        void ForceCompleteTransfer();
        event Action OnStartFlow;
        event Action OnFinishFlow;
        event Action<PassengerType> OnBoardingStart;
        event Action<PassengerType> OnBoardingCompleted;
        event Action<PassengerType> OnUnboardingStart;
        event Action<PassengerType> OnUnboardingCompleted;

        bool AnyStopRequest();
    }
}

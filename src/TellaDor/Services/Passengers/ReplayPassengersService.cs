/*
 * Prepares recorded passengers for replay. At scene initialization it finds the passenger
 * animation controllers, initialises each with false, and then reports ready. Finalization and
 * exercise end do nothing.
 */
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.Passengers
{
    public class ReplayPassengersService : MonoService, IReplayPassengersService
    {
        #region Properties

        private PassengerAnimationController[] passengers;

        #endregion

        protected ReplayPassengersService()
        {
        }
        
        #region IPassengersService implementation
        
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Unity's FindObjectsOfType returns only active objects, so passengers that are
            // inactive at this moment are not initialised.
            passengers = FindObjectsOfType<PassengerAnimationController>();
            foreach (var passenger in passengers)
            {
                // The argument false contrasts with the true passed by PIPassengersService after
                // re-parenting pieces.
                passenger.Init(false);
            }
            
            IsServiceReady = true;

            if (OnServiceReady != null)
            {                    
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
        }

        public void OnExerciseEndInScene()
        {
        }
        
        #endregion
    }
}

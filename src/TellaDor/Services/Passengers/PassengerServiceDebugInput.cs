/*
 * A manager that fits the passenger-manager and scene-initialization contracts but does nothing in
 * any of its methods.
 */
using TellaDor.Services.Passengers.Managers;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PassengerServiceDebugInput : MonoBehaviour, IPassengersServiceManager, IInitializeInScene
    {
        public void Init()
        {
        }

        public void Finish()
        {
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
        }

        public void InitializeInScene()
        {
        
        }
    }
}

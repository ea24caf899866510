/*
 * Creates a single container transform named "Passenger Service", attached to the main vehicle
 * with its local transform reset, under which passenger objects are parented. Init must run before
 * Root or AddChild are used, and Finish does nothing.
 */
using TellaDor.Services.Passengers.Managers;
using VehicleDynamics;
using Zenject;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class BusTransformParent : MonoBehaviour, IPassengersServiceManager, IBusTransformParent
    {
        [Inject]
        private IVehicleService vehicleService;
        public Transform Root { get; private set; }

        public void Init()
        {
            this.Root = new GameObject("Passenger Service").transform;
            this.vehicleService.MainVehicle.AddChild(this.Root);
            this.Root.ResetLocalTransform();
        }
        public void Finish()
        {
        }

        /// <summary>
        /// Reparents t under Root and resets its local transform, so it sits at the container's
        /// origin.
        /// </summary>
        public void AddChild(Transform t)
        {
            t.SetParent(Root);
            t.ResetLocalTransform();
        }
    }
}

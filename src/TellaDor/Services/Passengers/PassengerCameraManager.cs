/*
 * Keeps the passenger camera enabled exactly while any door of the main vehicle's interior door
 * collection is open. Init fetches the collection, subscribes to door toggles and sets the initial
 * state. Each toggle re-checks all doors instead of using the toggled door's arguments, and Finish
 * unsubscribes.
 */
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengerCameraManager : MonoBehaviour, Managers.IPassengersServiceManager
    {
        private IVehicleService vehicleService;
        private IAWSCameraService cameraService;
        private IDoorCollection mainDoorCollection;

        [SerializeField]
        private InfractionId[] infractionReset;

        [Inject]
        public void Inject(IVehicleService vehicle, IAWSCameraService camera)
        {
            vehicleService = vehicle;
            cameraService = camera;
        }

        public void Init()
        {
            mainDoorCollection = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
            mainDoorCollection.OnDoorToggled += OnChangeDoorStatus;

            cameraService.EnablePassengerCamera(mainDoorCollection.IsAnyOpen());
        }

        private void OnChangeDoorStatus(int index, Door door)
        {
            cameraService.EnablePassengerCamera(mainDoorCollection.IsAnyOpen());
        }

        public void Finish()
        {
            mainDoorCollection.OnDoorToggled -= OnChangeDoorStatus;
        }
    }
}

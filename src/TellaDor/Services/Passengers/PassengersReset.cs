/*
 * Resets all passengers whenever the vehicle starts spawning or an infraction whose id is listed
 * in infractionReset is reported. Init subscribes both triggers and Finish removes them.
 */
using TellaDor.Services.Infraction;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengersReset : MonoBehaviour, Managers.IPassengersServiceManager
    {
        private IInfractionService infractionService;
        private IVehicleService vehicleService;
        private IPassengersService passengersService;

        [SerializeField]
        private InfractionId[] infractionReset;

        [Inject]
        public void Inject(IInfractionService infractionService, IVehicleService vehicleService, IPassengersService passengerService)
        {
            this.infractionService = infractionService;
            this.vehicleService = vehicleService;
            this.passengersService = passengerService;
        }

        public void Init()
        {
            infractionService.SubscribeAnyInfraction(OnInfraction);
            vehicleService.OnStartSpawn += DoReset;
        }

        private void OnInfraction(InfractionEventData infractionData)
        {
            // Scans the serialized list on every infraction; with an empty list, infractions never
            // reset passengers.
            if (infractionReset.Any(id => infractionData.Id == id))
            {
                DoReset();
            }
        }

        private void DoReset()
        {
            passengersService.ResetAll();
        }

        public void Finish()
        {
            infractionService.UnSubscribeAnyInfraction(OnInfraction);
            vehicleService.OnStartSpawn -= DoReset;
        }
    }
}

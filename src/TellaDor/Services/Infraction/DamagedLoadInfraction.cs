/*
 * Raises an infraction when the fork's pallet controller reports a damaged load while the main
 * vehicle moves faster than 1 km/h. A 2-second cooldown coroutine suppresses repeat reports, and
 * each fired event increments a per-id count that EventCount reads. The fork is looked up at
 * injection time, so the main vehicle's dynamics must already exist when Zenject injects this
 * component.
 */
using System.Collections;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using System.Collections.Generic;

namespace TellaDor.Services.Infraction
{
    public class DamagedLoadInfraction : InfractionMonobehaviour
    {
        private VehicleDynamics.IVehicleService _vehicleService;
        private VehicleDynamics.IVehicle _query;
        private VehicleDynamics.IFork _fork;
        private bool _coolDown;
        private Dictionary<InfractionId, int> _countDictionary = new Dictionary<InfractionId, int>();
        private FilteredSignalEdge flankedCollisionSignalEdge;
        private ForkPalletController forkPalletController;

        public override bool IsInfringing()
        {
            return flankedCollisionSignalEdge != null && flankedCollisionSignalEdge.RawSignal;
        }

        public override int EventCount
        {
            get
            {
                if (_countDictionary.Count != 0)
                {
                    return _countDictionary[this.id];
                }
                return 0;
            }
        }
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // Looked up here rather than in Init, so Init depends on this lookup having found a
            // fork.
            _fork = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFork>();
        }

        public override void Init()
        {
            // _initialized is never set here; Dispose checks the pallet controller instead.
            forkPalletController = _fork.GetPalletController();
            forkPalletController.OnDamagedLoad += ForkPalletController_OnDamagedLoad;
        }

        private void ForkPalletController_OnDamagedLoad()
        {
            // Example: damage reports at 0 s and 1.5 s while moving fire once; a report at 2.1 s
            // can fire again.
            if (_coolDown is false)
            {
                if (_vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > 1f)
                {
                    // The cooldown is started first, so _coolDown is already true before the event
                    // is raised.
                    StartCoroutine(SetInfractionToFalse());
                    FireInfractionEvent();
                }
            }
        }

        private IEnumerator SetInfractionToFalse()
        {
            _coolDown = true;
            yield return new WaitForSeconds(2f);
            _coolDown = false;
        }


        protected override void FireInfractionEvent()
        {
            // Ids are added on first use with a count of 1, so no seeding is needed.
            if (_countDictionary.ContainsKey(id))
            {
                _countDictionary[id]++;
            }
            else
            {
                _countDictionary[id] = 1;
            }

            base.FireInfractionEvent();
        }

        public override void Dispose()
        {
            _countDictionary.Clear();
            _countDictionary = null;
            if (forkPalletController != null)
            {
                forkPalletController.OnDamagedLoad -= ForkPalletController_OnDamagedLoad;
            }
            base.Dispose();
        }
    }
}

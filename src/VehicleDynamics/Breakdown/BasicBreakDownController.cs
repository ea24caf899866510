/*
 * Keeps one vehicle's fault objects and routes break, repair and toggle requests to them by Id. At
 * injection it builds a list of enabled faults from ReflectionUtils.GetAllFields<Breakdown>(this),
 * indexes them by Id and injects each one. Faults reach the vehicle only after SetUserVehicle runs
 * their Setup. That call also subscribes to each fault's events, which are raised again here as
 * OnBrokendown or OnRepaired, followed by OnToggled. When the vehicle service reports a finished
 * spawn, every fault is repaired and the other peers get a repair-failures message.
 */
using Zenject;
using TellaDor.Vehicles;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [DisallowMultipleComponent]
    public class BasicBreakDownController : MonoBehaviour, IBreakdownController, IUserVehicleReliant
    {
        public event System.Action<Breakdown> OnBrokendown;
        public event System.Action<Breakdown> OnRepaired;
        public event System.Action<Breakdown> OnToggled;
        public event Action OnRepairedAll;

        private List<Breakdown> _brokendowns = new List<Breakdown>();
        private Dictionary<Id, Breakdown> _breakdownDictionary;
        private IVehicleService _vehicleService;
        private INetworkMessageService _netMessageService;

        /// <summary>
        /// The collections are built first so that container.Inject reaches every gathered fault.
        /// Breakdown is not a MonoBehaviour, so its [Inject] members are filled only by this
        /// explicit call.
        /// </summary>
        [Inject]
        protected void Inject(DiContainer container, IVehicleService vehicleService, INetworkMessageService netMessageService, IVehicleWiperManager vehicleWiperManager)
        {
            CreateCollections();
            _brokendowns.ForEach(breakdown =>
            {
                container.Inject(breakdown);
            });
            
            _netMessageService = netMessageService;
            _vehicleService = vehicleService;
            vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }

        /// <summary>
        /// Returns a new list holding only the faults that are broken now, or an empty list when
        /// none are.
        /// </summary>
        public List<Breakdown> GetBrokendowns()
        {
            return _brokendowns.Where(b => b.IsBrokenDown).ToList();
        }

        public List<Breakdown> GetAllVehicleBreakdowns()
        {
            return _breakdownDictionary.Values.ToList();
        }
        
        public List<Id> GetAllIdVehicleBreakdowns()
        {
            return _breakdownDictionary.Keys.ToList();
        }

        /// <summary>
        /// Searches the list in order. An Id this controller does not hold yields false, while
        /// Break, Repair and Toogle throw KeyNotFoundException for it.
        /// </summary>
        public bool IsBrokenDown(Id id)
        {
            for (int i = 0; i < _brokendowns.Count; i++)
            {
                if (_brokendowns[i].Id == id)
                {
                    return _brokendowns[i].IsBrokenDown;
                }
            }

            return false;
        }

        private void CreateCollections()
        {
            // Membership is fixed by each fault's enabled flag at injection time, before any Setup
            // runs.
            _brokendowns = ReflectionUtils.GetAllFields<Breakdown>(this).Where(breadown => breadown.enabled).ToList();
            _breakdownDictionary = new Dictionary<Id, Breakdown>();
            foreach (var breakdown in _brokendowns)
            {
                // Add throws on a duplicate Id, so two enabled faults that share an Id, such as
                // EngineFailure and EngineFailureGeneric, cannot sit in one controller.
                _breakdownDictionary.Add(breakdown.Id, breakdown);
            }
        }

        private void OnCompletedVehicleSpawned()
        {
            RepairAll();
            // Sent after the local repair. The message has no payload, only its type.
            _netMessageService.ServerSendMessageToOthers(NetMessageType.REPAIR_FAILURES, new EmptyNetMessage());
        }
        
        public void BreakAll()
        {
            _brokendowns.ForEach(breakdown => { breakdown.Break(); });
        }

        public void Break(Id id)
        {
            _breakdownDictionary[id].Break();
        }

        public void RepairAll()
        {
            _brokendowns.ForEach(breakdown => { breakdown.Repair(); });
            // Raised once after every fault's Repair. Each of those repairs may already have
            // raised OnRepaired and OnToggled.
            OnRepairedAll?.Invoke();
        }

        public void Repair(Id id)
        {
            _breakdownDictionary[id].Repair();
        }

        public void Toogle(Id id)
        {
            _breakdownDictionary[id].Toogle();
        }

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            // Handlers are added on every call and removed only in OnDestroy, so calling this
            // twice raises each event twice per change.
            foreach(var brkdwn in _brokendowns)
            {
                brkdwn.Setup(userVehicle);
                brkdwn.OnRepair += HandleOnRepair;
                brkdwn.OnBreakDown += HandleOnBreakDown;
            }
        }
        private void HandleOnRepair(Breakdown obj)
        {
            OnRepaired?.Invoke(obj);
            OnToggled?.Invoke(obj);
        }

        private void HandleOnBreakDown(Breakdown obj)
        {
            OnBrokendown?.Invoke(obj);
            OnToggled?.Invoke(obj);
        }

        void OnDestroy()
        {
            foreach (var brkdwn in _brokendowns)
            {
                brkdwn.OnRepair -= HandleOnRepair;
                brkdwn.OnBreakDown -= HandleOnBreakDown;
                brkdwn.Dispose();
            }
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;

        }
    }
}

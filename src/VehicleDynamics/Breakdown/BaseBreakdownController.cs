/*
 * Holds a vehicle's breakdowns, indexes them by Id and relays their break and repair events to
 * subscribers. Zenject injection builds the collections and injects each breakdown. SetUserVehicle
 * then sets up every breakdown and subscribes to its events, so it must run before they fire.
 * Timed breakdowns are tracked while broken and repaired from OnUpdate once their timer check
 * passes. When the vehicle service reports spawn completion, every breakdown is repaired and a
 * repair message goes to the other network peers.
 */
using TellaDor.Services;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [DisallowMultipleComponent]
    public abstract class BaseBreakdownController
        : BaseVehicleComponent, IBreakdownController, IUserVehicleReliant
    {
        public event Action<Breakdown> OnBrokendown;

        public event Action<Breakdown> OnRepaired;

        public event Action<Breakdown> OnToggled;

        public event Action OnRepairedAll;

        /// <summary>
        /// These lists are filled only in simulation mode. In other modes they stay empty, so the
        /// Id-keyed methods below throw KeyNotFoundException.
        /// </summary>
        private List<Breakdown> breakdownList = new List<Breakdown>();
        private List<IBreakdownWithTimer> breakdownWithTimerList = new List<IBreakdownWithTimer>();

        private Dictionary<Id, Breakdown> breakdownDictionary;
        private Dictionary<Id, IBreakdownWithTimer> breakdownWithTimerSet;
        /// <summary>
        /// Ids of timed breakdowns that are currently broken. HandleOnBreakDown adds to it,
        /// HandleOnRepair removes from it, and OnUpdate polls it.
        /// </summary>
        private HashSet<Id> activeBreakdownWithTimerSet;

        private IVehicleService vehicleService;
        private ISimulatorModes simulatorModes;
        private INetworkMessageService netMessageService;

        private bool _initialized;


        [Inject]
        protected void Inject(DiContainer container, IVehicleService vehicleService, INetworkMessageService netMessageService, IVehicleWiperManager vehicleWiperManager,
            ISimulatorModes simMode)
        {
            this.simulatorModes = simMode;
            this.netMessageService = netMessageService;
            this.vehicleService = vehicleService;

            // This call reads simulatorModes, so it must follow the assignments above. Breakdowns
            // are injected only after collection, so their [Inject] fields, such as a network
            // service, get filled.
            CreateCollections();

            breakdownList.ForEach(breakdown => container.Inject(breakdown));
        }

        public override void Init()
        {
            vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }

        public List<Breakdown> GetBrokendowns()
        {
            return breakdownList.Where(b => b.IsBrokenDown).ToList();
        }

        public List<Breakdown> GetAllVehicleBreakdowns()
        {
            return breakdownDictionary.Values.ToList();
        }

        public List<Id> GetAllIdVehicleBreakdowns()
        {
            return breakdownDictionary.Keys.ToList();
        }

        /// <summary>
        /// Linear search by Id. An unknown Id returns false here, whereas Break, Repair and Toogle
        /// throw from the dictionary indexer.
        /// </summary>
        public bool IsBrokenDown(Id id)
        {
            for(int i = 0; i < breakdownList.Count; i++)
            {
                if (breakdownList[i].Id == id)
                {
                    return breakdownList[i].IsBrokenDown;
                }
            }

            return false;
        }

        public void BreakAll()
        {
            breakdownList.ForEach(breakdown => breakdown.Break());
        }

        public void Break(Id id)
        {
            breakdownDictionary[id].Break();
        }

        public void RepairAll()
        {
            breakdownList.ForEach(breakdown => breakdown.Repair());
            // Raised once, after the loop, on top of any per-breakdown repair events.
            OnRepairedAll?.Invoke();
        }

        public void Repair(Id id)
        {
            breakdownDictionary[id].Repair();
        }

        public void Toogle(Id id)
        {
            breakdownDictionary[id].Toogle();
        }

        /// <summary>
        /// Subscribes the handlers on each call. Calling it twice would relay every event twice.
        /// </summary>
        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            foreach (Breakdown breakdown in breakdownList)
            {
                breakdown.Setup(userVehicle);
                breakdown.OnRepair += HandleOnRepair;
                breakdown.OnBreakDown += HandleOnBreakDown;
            }
        }

        public override void OnUpdate()
        {
            if (activeBreakdownWithTimerSet.Count > 0)
            {
                // Ids are gathered first and repaired in a second pass. Repairing can lead
                // HandleOnRepair to remove the Id from activeBreakdownWithTimerSet, and changing a
                // HashSet while enumerating it throws.
                List<Id> failureIdsToRepaired = new List<Id>(activeBreakdownWithTimerSet.Count);

                foreach (Id id in activeBreakdownWithTimerSet)
                {
                    // A true result from the check against the current game time schedules that
                    // breakdown for automatic repair.
                    if (breakdownWithTimerSet[id].CheckFailure(Time.time))
                    {
                        failureIdsToRepaired.Add(id);
                    }
                }

                foreach (Id id in failureIdsToRepaired)
                {
                    Repair(id);
                }

                failureIdsToRepaired.Clear();
            }
        }

        private void CreateCollections()
        {
            if(simulatorModes.IsSimulationMode())
            {
                // Reflection gathers this component's Breakdown fields and keeps only those whose
                // enabled flag is set.
                breakdownList = ReflectionUtils.GetAllFields<Breakdown>(this)
                                .Where(breadown => breadown.enabled).ToList();
                // The cast requires every timed breakdown to also be a Breakdown, or
                // InvalidCastException is thrown.
                breakdownWithTimerList = ReflectionUtils.GetAllFields<IBreakdownWithTimer>(this)
                                .Where(breadownTimer => ((Breakdown)breadownTimer).enabled).ToList();
            }

            breakdownDictionary = new Dictionary<Id, Breakdown>(breakdownList.Count);

            foreach (Breakdown breakdown in breakdownList)
            {
                // Dictionary.Add throws ArgumentException if two enabled breakdowns share an Id.
                breakdownDictionary.Add(breakdown.Id, breakdown);
            }

            breakdownWithTimerSet = new Dictionary<Id, IBreakdownWithTimer>(breakdownWithTimerList.Count);
            activeBreakdownWithTimerSet = new HashSet<Id>();

            foreach (IBreakdownWithTimer breakdown in breakdownWithTimerList)
            {
                breakdownWithTimerSet.Add(((Breakdown)breakdown).Id, breakdown);
            }
        }

        private void HandleOnRepair(Breakdown obj)
        {
            if(activeBreakdownWithTimerSet.Contains(obj.Id))
            {
                activeBreakdownWithTimerSet.Remove(obj.Id);
            }

            OnRepaired?.Invoke(obj);
            // OnToggled follows the specific event in both this handler and HandleOnBreakDown.
            OnToggled?.Invoke(obj);
        }

        private void HandleOnBreakDown(Breakdown obj)
        {
            // Only breakdowns registered as timed are tracked for polling in OnUpdate.
            if (breakdownWithTimerSet.ContainsKey(obj.Id))
            {
                activeBreakdownWithTimerSet.Add(obj.Id);
            }

            OnBrokendown?.Invoke(obj);
            OnToggled?.Invoke(obj);
        }

        private void OnCompletedVehicleSpawned()
        {
            RepairAll();
            // Tells the other peers to repair their failures too, with an empty payload.
            netMessageService.ServerSendMessageToOthers(NetMessageType.REPAIR_FAILURES, new TellaDor.Services.Network.Messages.EmptyNetMessage());

            // OnDestroy skips teardown until this flag is set.
            _initialized = true;
        }

        private void OnDestroy()
        {
            if (!_initialized)
            {
                return;
            }

            foreach (Breakdown breakdown in breakdownList)
            {
                breakdown.OnRepair -= HandleOnRepair;
                breakdown.OnBreakDown -= HandleOnBreakDown;
                // Handlers are detached before disposal, so a disposed breakdown no longer reaches
                // this controller.
                breakdown.Dispose();
            }
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
        }
    }
}

/*
 * Flags perception entities carrying any of the configured tags inside the security distance. Init
 * takes the perception controller from the main vehicle and creates the filter. Each frame, Update
 * queries the perception controller and feeds the answer into the filter, whose OnHigh edge fires
 * the infraction. Inject leaves the component enabled, so Update relies on _initialized to stay
 * idle until Init.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using System.Collections.Generic;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class OperatorsSecurityDistanceInfraction : InfractionMonobehaviour
    {
        [SerializeField]
        float SecurityDistance;
        IVehicleService vehicleService;
        IVehiclePerceptionController _vehiclePerception;
        FilteredSignalEdge flankedOperatorsSecurityDistance;
        public List<Tags> EntityTags;
        /// <summary>
        /// Passed unchanged to the perception query on every frame.
        /// </summary>
        Vector2 vector = new Vector2(0, 180);

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedOperatorsSecurityDistance = new FilteredSignalEdge(0.1f, 0.1f);
            flankedOperatorsSecurityDistance.OnHigh += OnOperatorsSecurityDistanceDetected;
            _initialized = true;
        }

        void OnOperatorsSecurityDistanceDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if(!_initialized)
                return;

            // SecurityDistance is passed for both distance arguments of the query, so one
            // inspector value sets both.
            bool operatorsSecurityDistance = _vehiclePerception.HasEntitiesOfTypesAround(EntityTags, vector, SecurityDistance, SecurityDistance);
            flankedOperatorsSecurityDistance.Update(operatorsSecurityDistance); 
        }

        public override bool IsInfringing()
        {
            return flankedOperatorsSecurityDistance!=null && flankedOperatorsSecurityDistance.RawSignal;
        }

        public override void Dispose()
        {
            if(_initialized)
                flankedOperatorsSecurityDistance.OnHigh -= OnOperatorsSecurityDistanceDetected;
            base.Dispose();
        }
    }
}

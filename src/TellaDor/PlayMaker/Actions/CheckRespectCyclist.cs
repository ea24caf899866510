/*
 * Reports, once per episode, when the main vehicle is moving at or above a speed threshold and the
 * perception controller's query in the "P_Traffic" layer finds a bike-tagged entity closer than
 * the allowed distance and not behind the vehicle. Perception and half the vehicle's width are
 * fetched when the vehicle service signals readiness. Until then the query is skipped and the
 * latch stays armed.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Perception;
using VehicleDynamics;
using Zenject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Gets feedback when the user's vehicle does not respect the safety distance with cyclists.
    /// <summary>
    [ActionCategory("Infractions")]
    [Tooltip("Gets feedback when the user's vehicle does not respect the safety distance with cyclists")]
    public class CheckRespectCyclist : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        [Tooltip("Minimum speed to check.")]
        public FsmFloat minSpeed;
        [Tooltip("Minimum distance allowed between user vehicle and cyclist.")]
        public FsmFloat distance;
        [Tooltip("Distance from the center of the entity to the edge of its collider.")]
        public FsmFloat entityOffset;
        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        /// <summary>
        /// One-shot latch, re-armed on entry, below minimum speed, and whenever no close cyclist is
        /// found.
        /// </summary>
        private bool _reportedAvailable;
        /// <summary>
        /// Half the vehicle width from IVehicleSizeQuery, passed to the query next to the entity's
        /// own centre-to-edge offset.
        /// </summary>
        private float _offset;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }
        
        private void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _offset = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleSizeQuery>().Width / 2;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _reportedAvailable = true;
        }

        public override void OnUpdate()
        {
            // The speed comparison is inclusive: with minSpeed 10, a speed of exactly 10 is
            // checked.
            if (!MinimumSpeedToCheck())
            {
                _reportedAvailable = true;
                return;
            }

            CheckTypeOfPerceivedEntityAndDistance();
        }

        private void CheckTypeOfPerceivedEntityAndDistance()
        {
            if (ObjectUtil.IsNotNull(_vehiclePerception) && _vehiclePerception.HasEntitiesOfTypesInLowerDistanceNotBehindInLayer(
                    new List<Tags>() { Tags.Bike },
                    distance.Value, _offset, entityOffset.Value,"P_Traffic"))
            {
                if (_reportedAvailable)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                _reportedAvailable = true;
            }
        }

        private bool MinimumSpeedToCheck()
        {
            return vehicleSpeed.Value >= minSpeed.Value;
        }
    }
}

/*
 * Checks whether any entity lies within a speed-dependent distance ahead of the main vehicle and
 * sends one of three events. The distance grows with the square of vehicleSpeed and is extended by
 * the vehicle's front offset; both the perception reference and the offset are read when the
 * vehicle service reports ready. _hasBeenTooClose carries state across checks, so the first clear
 * check after a close one sends the wait event instead of the infraction event. Nothing is checked
 * until perception is available.
 */
#region Namespaces

using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

#endregion Namespaces

namespace TellaDor.PlayMaker.Actions
{
    #region Summary

    /// <summary>
    /// chequea si tiene una entidad enfrente, a una distancia de frenado calculada
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("chequea si tiene una entidad enfrente, a una distancia de frenado calculada")]
    public class EntityInFrontTooClose : FsmStateAction
    {
        #region Public Fields

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;

        [RequiredField]
        [Tooltip("The event to send when there is any entity in front of the vehicle.")]
        public FsmEvent sendBackEvent;

        [RequiredField]
        [Tooltip("Evento usado por si antes había una entidad delante, bajaste por ello la velocidad, y ahora ya no la hay.")]
        public FsmEvent sendWaitEvent;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Added to every computed distance; it stays 0 until onServiceReady runs.
        /// </summary>
        private float _offsetVehicleToFront;
        private float _dFrenado;
        /// <summary>
        /// Not reset in OnEnter, so its value carries over when the state is entered again.
        /// </summary>
        private bool _hasBeenTooClose;

        private IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        #endregion Private Fields

        #region PostInject Function

        [Inject]
        public void PostInject(IVehicleService _vehicleService)
        {
            this.vehicleService = _vehicleService;
            this.vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            _offsetVehicleToFront = vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.LocalFrontPosition.z;
        }

        #endregion PostInject Function

        #region PlayMaker Functions

        public override void Reset()
        {
            eventTarget = null;
            sendInfractionEvent = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            if (ObjectUtil.IsNotNull(vehiclePerception))
                CheckDistance();
        }

        public override void OnUpdate()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception))
                CheckDistance();
        }

        #endregion PlayMaker Functions

        #region Other Functions

        private void CheckDistance()
        {
            // Speed squared over 180, then two thirds of that plus the front offset. With a speed
            // of 30 and an offset of 2: 900 / 180 = 5, 5 * 2 / 3 ≈ 3.33, and 3.33 + 2 = 5.33.
            _dFrenado = (Mathf.Pow(vehicleSpeed.Value, 2) / 180);
            _dFrenado = (_dFrenado * 2 / 3) + _offsetVehicleToFront;

            if (vehiclePerception.HasAnyEntityInFrontOf(_dFrenado))
            {
                _hasBeenTooClose = true;
                // Sent on every check while an entity stays within range.
                Fsm.Event(eventTarget, sendBackEvent);
            }
            else
            {
                // Si antes había una entidad delante
                if (_hasBeenTooClose)
                {
                    // Only the first clear check after a close one sends the wait event; because
                    // the flag is cleared below, any further clear check sends the infraction
                    // event.
                    Fsm.Event(eventTarget, sendWaitEvent);
                }
                else
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                }

                _hasBeenTooClose = false;
            }
        }

        #endregion Other Functions
    }
}

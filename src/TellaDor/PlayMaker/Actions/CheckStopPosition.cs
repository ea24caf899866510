/*
 * Decides once, on entering the state, whether the main vehicle sits inside the selected bus stop
 * area. It reads the bounds and transforms of both and passes them to BoundsUtils.Contains. It
 * stores the answer in CorrectBusStopPosition and fires CorrectEvent or IncorrectEvent when the
 * one for that outcome is assigned. It never calls Finish.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Checks correct stop position for bus stop")]
    public class CheckStopPosition : FsmStateAction
    {
        public FsmEvent CorrectEvent;
        public FsmEvent IncorrectEvent;
        public FsmBool CorrectBusStopPosition;

        private IVehicleService vehicleService;
        private Bounds vehicleBounds;
        private IPassengersService passengersService;
        private Bounds busStopBounds;
        private Transform busStopTransform;
        private Transform vehicleTransform;

        [Inject]
        public void Construct([InjectOptional] IPassengersService pService, IVehicleService vService)
        {
            vehicleService = vService;
            passengersService = pService;
        }

        public override void OnEnter()
        {
            // With no passengers service or no selected stop, neither event fires and
            // CorrectBusStopPosition keeps its previous value.
            if (ObjectUtil.IsNull(passengersService) || ObjectUtil.IsNull(passengersService.GetSelectedBusStop()))
            {
                return;
            }

            // Bounds is a struct, so both bounds are copied at this moment, while the transforms
            // are references that keep following their objects.
            vehicleBounds = vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Bounds;
            vehicleTransform = vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform;
            busStopTransform = passengersService.GetSelectedBusStop().busStopCollider;
            busStopBounds = passengersService.GetSelectedBusStop().busStopBounds;
            CheckCorrectPosition();
        }

        private void CheckCorrectPosition()
        {
            // A missing event only skips the transition; the bool is still written.
            if (ContainBounds())
            {
                CorrectBusStopPosition.Value = true;
                if (CorrectEvent != null)
                {
                    Fsm.Event(CorrectEvent);
                }
            }
            else
            {
                CorrectBusStopPosition.Value = false;
                if (IncorrectEvent != null)
                {
                    Fsm.Event(IncorrectEvent);
                }
            }
        }

        /// <summary>
        /// This is public and usable after OnEnter; it combines the bounds captured then with the
        /// transforms' current state.
        /// </summary>
        public bool ContainBounds()
        {
            return BoundsUtils.Contains(busStopBounds, busStopTransform, vehicleBounds, vehicleTransform);
        }
    }
}

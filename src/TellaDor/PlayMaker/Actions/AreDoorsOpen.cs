/*
 * Writes into DoorsOpen whether any tracked door is open. That means the main vehicle's main door,
 * its secondary doors when it has more than one, or every door of some trailer. It samples once on
 * entering the state and finishes, or keeps sampling each frame when everyFrame is set.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.Vehicles;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if truck-bus-minibus doors are open or not")]
    public class AreDoorsOpen : FsmStateAction
    {
        private IVehicleService vehicleService;
        private IVehicle mainVehicle;
        private IDoorCollection doorsOfMainVehicle;
        private IDoorCollection[] doorsInTrailers;

        public FsmBool DoorsOpen;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Door collections are only set once the vehicle is ready; entering the state before
            // then reports the doors as closed.
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            mainVehicle = vehicleService.MainVehicle.Dynamics;
            doorsOfMainVehicle = mainVehicle.GetInteriorComponent<IDoorCollection>();
            // Trailers with no door collection are dropped, so a vehicle without trailers yields
            // an empty array rather than null, and only the main vehicle is checked.
            doorsInTrailers = vehicleService.Trailers.Select(t => t.Dynamics.GetInteriorComponent<IDoorCollection>())
                                                     .Where(doors => doors != null)
                                                     .ToArray();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetDoors();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetDoors();
        }

        private void DoGetDoors()
        {
            if (doorsOfMainVehicle == null || doorsInTrailers == null)
            {
                DoorsOpen.Value = false;
                return;
            }
            // A trailer counts only when all its doors are open. Example: a two-door bus with only
            // its second door open gives true through the middle term, while a single-door vehicle
            // never calls IsSecondaryDoorsOpen.
            DoorsOpen.Value = doorsOfMainVehicle.IsMainDoorOpen() || (doorsOfMainVehicle.DoorsState.Count() > 1 && doorsOfMainVehicle.IsSecondaryDoorsOpen()) || doorsInTrailers.Any(doors => doors.AreAllDoorsOpen());
        }
    }
}

/*
 * Each frame, polls input action ids and turns presses into requests on IPassengersService. Init
 * chooses which passenger types this vehicle accepts.
 */
using System;
using TellaDor.Services.Passengers.Managers;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengerServiceInput : UnityEngine.MonoBehaviour, IPassengersServiceManager
    {
        [Inject]
        private IPassengersService passengersService;

        [Inject]
        private IInputService inputService;

        [Inject]
        private IVehicleService vehicleService;

        /// <summary>
        /// Both flags stay false until Init runs. Until then, Update reacts only to the reset
        /// action.
        /// </summary>
        bool isAdaptedForHandicapped;
        bool isAdaptedForCommon;

        /// <summary>
        /// The handicapped flag comes from the vehicle's HUD configuration. Common passengers are
        /// always enabled once Init has run.
        /// </summary>
        public void Init()
        {
            isAdaptedForHandicapped = vehicleService.StaticInfo.HudConfigurationParameters.IsAdaptedForHandicapped;
            isAdaptedForCommon = true;
        }

        public void Finish()
        {
        }

        private void Update()
        {
            // Action 377 calls ResetAll whatever the adaptation flags say.
            CheckInputAndDo(377, () => passengersService.ResetAll());

            if (isAdaptedForCommon)
            {
                CheckInputAndDo(373, () =>
                    passengersService.RequestBusStop(PassengerType.Common));

                CheckInputAndDo(375, () =>
                    passengersService.UploadRequested(PassengerType.Common));
            }

            // Actions 376 and 374 are ignored entirely on vehicles not adapted for handicapped
            // passengers. PassengersService also rejects such requests itself.
            if (isAdaptedForHandicapped)
            {
                CheckInputAndDo(376, () =>
                    passengersService.UploadRequested(PassengerType.Handicapped));

                CheckInputAndDo(374, () =>
                    passengersService.RequestBusStop(PassengerType.Handicapped));
            }
        }

        /// <summary>
        /// Invokes the action only on a frame where inputService.GetButtonDown reports true for
        /// that id. Otherwise it does nothing.
        /// </summary>
        protected void CheckInputAndDo(int actionId, Action actionToDo)
        {
            if (!inputService.GetButtonDown(actionId))
            {
                return;
            }

            actionToDo();
        }
    }
}

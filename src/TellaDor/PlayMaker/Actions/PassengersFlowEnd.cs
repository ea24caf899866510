/*
 * Watches a boarding or unboarding flow until it ends. Depending on passengerEvent it waits for
 * boarding or unboarding completion of passengerType and then fires FlowFinishedEvent. Meanwhile
 * it checks the vehicle's speed on enter and every frame, firing InfractionEvent while the vehicle
 * moves. Handlers are attached on enter and removed on exit.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Transition if passenger flow finish")]
    public class PassengersFlowEnd : FsmStateAction
    {
        public FsmEvent FlowFinishedEvent;
        public FsmEvent InfractionEvent;

        public PassengerEvent passengerEvent;
        public PassengerType passengerType;

        IPassengersService passengersService;
        IVehicleService vehicleService;
        VehicleDynamics.IVehicle query;

        [Inject]
        public void PostInject([InjectOptional]IPassengersService pService, IVehicleService vService)
        {
            passengersService = pService;
            vehicleService = vService;
        }

        public override void OnEnter()
        {
            // Without a passengers service OnEnter returns before the first speed check, but
            // OnUpdate still runs it each frame.
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }


            switch (passengerEvent)
            {
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingCompleted += OnEventEnd;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingCompleted += OnEventEnd;
                    break;
                // Other PassengerEvent values attach nothing, so only the speed check remains.
                default:
                    break;
            }

            IsMoving();
        }

        private void IsMoving()
        {
            // The threshold is strict: 1.5 km/h fires InfractionEvent, while 1.0 or 0.8 km/h does
            // not. The event is sent on every check while the speed stays above it.
            var vehicleSpeed = vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            if (vehicleSpeed > 1f && ObjectUtil.IsNotNull(InfractionEvent))
            {
                Fsm.Event(InfractionEvent);
            }
        }

        public override void OnUpdate()
        {
            IsMoving();
        }

        private void OnEventEnd(PassengerType passenger)
        {
            // Completions for other passenger types are ignored.
            if (passengerType.Equals(passenger) && ObjectUtil.IsNotNull(FlowFinishedEvent))
            {
                Fsm.Event(FlowFinishedEvent);
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            switch (passengerEvent)
            {
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingCompleted -= OnEventEnd;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingCompleted -= OnEventEnd;
                    break;
                default:
                    break;
            }
        }
    }
}

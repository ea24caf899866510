/*
 * Raises a stall flag in an FSM bool only when the engine goes from running to stalled. Components
 * are cached when the vehicle reports ready. Each evaluation checks enginewasworking, which holds
 * the engine's running state from the previous evaluation and is cleared by OnEnter.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the motor have been stalled for any reason")]
    public class IsStalledMotor : FsmStateAction
    {
        IVehicleService vehicleService;
        
        IVehicle vehicle;
        IVehicleInput vehicleInput;
        IGearbox gearboxController;
        IEngine engineController;
        public FsmBool IsStalled;
        bool enginewasworking;
        [Tooltip("Repeat every frame.")] public bool everyFrame;
       
        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            vehicleInput = vehicle.GetInteriorComponent<IVehicleInput>();
            gearboxController = vehicle.GetInteriorComponent<IGearbox>();
            engineController = vehicle.GetInteriorComponent<IEngine>();
        }

        public override void OnEnter()
        {
            enginewasworking = false;
            DoGetStalled();
            if (everyFrame == false)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetStalled();
        }

        void DoGetStalled()
        {
            if (vehicle.IsNotNull() && vehicleService.IsServiceReady)
            {
                if (enginewasworking)
                {
                    // E.g. working on one evaluation, then stalled with key state 2 and gear 3 on
                    // the next, writes true. If IsWorking() then reports false, the following
                    // evaluation writes false, so true lasts one evaluation. Key state 1 or
                    // neutral suppress the flag.
                    IsStalled.Value = engineController.IsStalled() && vehicleInput.KeyState() != 1 && gearboxController.Gear() != 0;
                }
                else
                {
                    // Because OnEnter clears enginewasworking, a single non-repeating evaluation
                    // always writes false once the vehicle is ready.
                    IsStalled.Value = false;
                }
            
                enginewasworking = engineController.IsWorking();
            }
        }
    }
}

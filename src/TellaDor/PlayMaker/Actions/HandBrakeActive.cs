/*
 * Reports whether the main vehicle's handbrake is engaged, read through its vehicle input
 * component, as a bool. OnVehicleReady stores the dynamics and the input component together.
 * Working reads only once the dynamics are set and the service reports ready; otherwise HanbrakeOn
 * keeps its value. With everyFrame off, the single read happens in OnEnter.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{   
    [ActionCategory("User Vehicle")]
    [Tooltip("is the motor working")]
    public class HandBrakeActive : FsmStateAction
    {
        private IVehicleService vehicleService;
        private IVehicle query;
        private IVehicleInput vehicleInput;
        public FsmBool HanbrakeOn;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            query = vehicleService.MainVehicle.Dynamics;
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
        }

        public override void OnEnter()
        {
           
            Working();
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            Working();
        }
        private void Working()
        {
            // query serves as the readiness marker here; vehicleInput is assigned in the same
            // callback.
            if (ObjectUtil.IsNotNull(query) && vehicleService.IsServiceReady)
            {
                HanbrakeOn.Value = vehicleInput.IsHandbrake();               
            }
        }
    }
}

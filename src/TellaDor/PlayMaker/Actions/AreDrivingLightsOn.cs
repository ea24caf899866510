/*
 * Writes into LightsOn whether the main driving or work lights are on, sampling once on entering
 * the state or each frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get the state of the lights")]
    public class AreDrivingLightsOn : FsmStateAction
    {
        IVehicleLightsController LightsController;
        IVehicleService vehicleService;

        public FsmBool LightsOn;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleLightsController LightsController, IVehicleService vehicleService)
        {
            this.LightsController = LightsController;
            this.vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            GetLightsState();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetLightsState();
        }

        private void GetLightsState()
        {
            // When the controller or vehicle service is missing, or the service is not ready yet,
            // LightsOn is left untouched and keeps whatever value the FSM variable already held.
            if (ObjectUtil.IsNotNull(LightsController) && ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady)
            {
                // Any one of dipped beam, full beam, rear work light or front work light is enough
                // for true; other light IDs are not considered.
                LightsOn.Value = 
                    LightsController.GetLightStatus(VehicleLightsController.LightID.DippedBeam) 
                    || LightsController.GetLightStatus(VehicleLightsController.LightID.FullBeam) 
                    || LightsController.GetLightStatus(VehicleLightsController.LightID.BackWorkLight) 
                    || LightsController.GetLightStatus(VehicleLightsController.LightID.FrontWorkLight);
            }
        }
    }
}

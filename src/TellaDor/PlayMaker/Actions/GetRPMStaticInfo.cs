/*
 * Copies the red, orange and green RPM band values from the vehicle's static settings into three
 * FSM floats. DoGetRPMInfo is called from OnEnter and OnUpdate, and it also serves as the
 * vehicle-ready callback. With everyFrame set, the settings are read again on every update.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets rpm data from vehicle static info and store it in a Float Variable")]
    public class GetRPMStaticInfo : FsmStateAction
    {
        private IVehicleService _vehicleService;
        private IVehicle _query;

        public FsmFloat RPMRedZone;
        public FsmFloat RPMYellowZone;
        public FsmFloat RPMGreenZone;      
       
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // Because DoGetRPMInfo itself is the callback, the three variables are written when
            // the vehicle becomes ready, even if this action's state has never been entered.
            _vehicleService.SubscribeVehicleReady(DoGetRPMInfo);
            }


        public override void OnEnter()
        {
            DoGetRPMInfo();
           
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRPMInfo();
        }

        /// <summary>
        /// Nothing is written until the vehicle's StaticInfo exists.
        /// </summary>
        private void DoGetRPMInfo()
        {
            if (ObjectUtil.IsNull(_vehicleService.StaticInfo))
            {
                return;
            }
            
                // Each band value is cast to float before it is stored.
                RPMRedZone.Value = (float)_vehicleService.StaticInfo.MotorVehicle.SerializedSettings.rpmSettings.OriginRedRange;
                // RPMYellowZone is filled from OriginOrangeRange.
                RPMYellowZone.Value = (float)_vehicleService.StaticInfo.MotorVehicle.SerializedSettings.rpmSettings.OriginOrangeRange;
                RPMGreenZone.Value = (float)_vehicleService.StaticInfo.MotorVehicle.SerializedSettings.rpmSettings.OriginGreenRange;
           
        }

    }
}

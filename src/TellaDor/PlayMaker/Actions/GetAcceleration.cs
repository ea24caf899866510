/*
 * Exposes the main vehicle's forward acceleration to a PlayMaker FSM float, in multiples of
 * standard gravity. The sensor is looked up when the vehicle service reports the vehicle ready,
 * and until then reads write nothing. OnEnter reads once and finishes unless everyFrame is set, in
 * which case OnUpdate keeps reading every frame.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public class GetAcceleration : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmFloat acceleration;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        private IVehicleService _vehicleService;
        private ISensorController _sensor;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(() =>
            {
                // Runs in the vehicle-ready callback, so _sensor is null until then, which
                // DoGetAccel checks for.
                _sensor = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            });
            
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetAccel();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetAccel();
        }

        public void DoGetAccel()
        {
            if (ObjectUtil.IsNotNull(_sensor))
            {
                // Dividing the local z component by 9.807 expresses it in g; a reading of 9.807
                // stores 1, and 4.9 stores about 0.5.
                acceleration.Value = _sensor.LocalAcceleration.z / 9.807f;
            }
        }
    }
}

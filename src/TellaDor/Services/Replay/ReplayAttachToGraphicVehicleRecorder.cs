/*
 * Stores the InstanceID of the main vehicle's 3D model as this recorder's data, for the matching
 * player to attach to. If the vehicle service is not ready at Init, the write waits for
 * OnServiceReady, which is unsubscribed on first use. Frames are written only on the first frame,
 * and they have an empty payload.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayAttachToGraphicVehicleRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.ATTACH_GRAPHIC_VEHICLE;

        [Inject]
        private IVehicleService _vehicleService;

        protected override void Init()
        {
            if (_vehicleService.IsServiceReady)
            {
                DefaultData();
                return;
            }

            _vehicleService.OnServiceReady += OnServiceReady;
        }

        protected override void WriteDefaultData()
        {

        }

        private void OnServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= OnServiceReady;
            DefaultData();
        }

        private void DefaultData()
        {
            var mainVehicle = _vehicleService.MainVehicle.Model3D;
            // The id is written as an int, matching the ReadInt32 in the player's LoadDefaultData.
            var id = mainVehicle.GetComponent<TellaDor.Services.Registry.RegistrableIdentity>().InstanceID;
            Writer.Write(id);
        }

        protected override void DoRecord()
        {
            return;
        }

        protected override bool HasToRecord()
        {
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WindshieldManager>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
        }
    }
}

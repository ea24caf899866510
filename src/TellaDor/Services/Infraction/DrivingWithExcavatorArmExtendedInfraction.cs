/*
 * Flags moving the tracks while the excavator arm is extended. Init enables the component and
 * creates the FilteredSignalEdge only when the vehicle has both tracks and an excavator; otherwise
 * Update's guard keeps it idle. Each frame the combined condition feeds the edge, whose OnHigh
 * fires the infraction.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithExcavatorArmExtendedInfraction : InfractionMonobehaviour
    {
        public float armExtendedValue = 0.2f;
        private VehicleDynamics.IVehicleService vehicleService;
        private VehicleDynamics.ITracks tracks;
        private IExcavator excavator;
        private FilteredSignalEdge flankedDrivingWithExcavatorArmExtended;
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            tracks = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ITracks>();
            excavator = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavator>();
            // If either component is missing, _initialized stays false, so Update, IsInfringing
            // and Dispose all take their inactive paths.
            if (tracks != null && excavator != null)
            {
                flankedDrivingWithExcavatorArmExtended = new FilteredSignalEdge(0.5f, 0.5f);
                flankedDrivingWithExcavatorArmExtended.OnHigh += OnDrivingWithExcavatorArmExtended;
                enabled = true;
                _initialized = true;
            }
        }

        private void Update()
        {

            if (!_initialized) return;
            var tracksAreMoving = tracks.AreTracksMoving();
            // Example: an ArmPosition of 0.25 with moving tracks feeds true; exactly 0.2 feeds
            // false.
            bool excavatorArmIsExtended = excavator.ArmPosition > 0.2f;
            flankedDrivingWithExcavatorArmExtended.Update(tracksAreMoving && excavatorArmIsExtended);
        }

        private void OnDrivingWithExcavatorArmExtended()
        {
            FireInfractionEvent();
        }
        public override bool IsInfringing()
        {
            return flankedDrivingWithExcavatorArmExtended != null && flankedDrivingWithExcavatorArmExtended.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
            {
                flankedDrivingWithExcavatorArmExtended.OnHigh -= OnDrivingWithExcavatorArmExtended;
            }
            base.Dispose();
        }
    }
}

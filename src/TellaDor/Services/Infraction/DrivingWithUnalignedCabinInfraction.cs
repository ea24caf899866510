/*
 * Flags moving the tracks while the excavator cabin is swung away from straight ahead. Init
 * enables the component only when the main vehicle has both tracks and an excavator. Each frame,
 * the swing rotation's y component is compared with a dead zone. Combined with track movement, the
 * result is fed to a FilteredSignalEdge whose OnHigh raises the infraction.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithUnalignedCabinInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private ITracks tracks;
        private IExcavator excavator;

        private FilteredSignalEdge flankedDrivingWithUnalignedCabin;

        private bool alignedCabin;

        /// <summary>
        /// Compared with the absolute y of SwingLocalRotation. With 0.2, y values of -0.15 or 0.15
        /// count as aligned and 0.25 does not.
        /// </summary>
        [Range(0, 1)] 
        public float alignmentDeadZoneValue = 0.2f;


        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            tracks = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ITracks>();
            excavator = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavator>();

            // Without both components, _initialized stays false, so Update returns at once,
            // IsInfringing reports false and Dispose skips the unsubscribe.
            if (tracks != null && excavator != null)
            {
                // Built with 15 and 0.5, unlike the equal arguments most checks in this folder
                // use.
                flankedDrivingWithUnalignedCabin = new FilteredSignalEdge(15f, 0.5f);
                flankedDrivingWithUnalignedCabin.OnHigh += OnDrivingWithUnalignedCabin;
                
                enabled = true;
                _initialized = true;
            }
        }

        void Update()
        {
            if (!_initialized) return;

            alignedCabin = Mathf.Abs(excavator.SwingLocalRotation.y) < alignmentDeadZoneValue;
            // Only moving tracks combined with a swung cabin is an infraction. Swinging while
            // stationary is not flagged.
            flankedDrivingWithUnalignedCabin.Update(tracks.AreTracksMoving() && !alignedCabin);
        }

        private void OnDrivingWithUnalignedCabin()
        {
            FireInfractionEvent();
        }

        public override bool IsInfringing()
        {
            // The filter is null when the vehicle lacked tracks or an excavator, which yields
            // false.
            return flankedDrivingWithUnalignedCabin != null && flankedDrivingWithUnalignedCabin.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                flankedDrivingWithUnalignedCabin.OnHigh -= OnDrivingWithUnalignedCabin;
            }
            base.Dispose();
        }
    }
}

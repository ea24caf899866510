/*
 * Flags the vehicle tilting too far. Each frame, the inclinometer's pitch and roll are checked
 * against plus or minus 50, and the result drives a FilteredSignalEdge whose OnHigh raises the
 * infraction. Init resolves the inclinometer and enables Update, and Dispose unsubscribes.
 */
using VehicleDynamics;
using Zenject;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public class InclinationInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedInclination;
        private IInclinometer inclinometer;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Disabled until Init has found the inclinometer that Update reads.
            enabled = false;
        }

        public override void Init()
        {
            inclinometer = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IInclinometer>();

            flankedInclination = new FilteredSignalEdge(0.1f, 0.1f);
            flankedInclination.OnHigh += OnInclination;

            enabled = true;
            _initialized = true;
        }

        private void OnInclination()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            // Either axis alone is enough, and the bounds are inclusive, so a pitch of 50 or -50
            // is flagged while 49.9 is not. Values are compared in the inclinometer's own units.
            bool infraction = inclinometer.Pitching >= 50 ||
                              inclinometer.Rolling >= 50 ||
                              inclinometer.Pitching <= -50 ||
                              inclinometer.Rolling <= -50;
            flankedInclination.Update(infraction);
        }

        public override bool IsInfringing()
        {
            // False before Init, otherwise the current condition held by the filter.
            return flankedInclination != null && flankedInclination.RawSignal;
        }

        public override void Dispose()
        {
            if(_initialized)
            {
                // The filter and its subscription exist only after Init.
                flankedInclination.OnHigh -= OnInclination;
            }
            base.Dispose();
        }
    }
}

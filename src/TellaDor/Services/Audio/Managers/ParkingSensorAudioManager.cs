/*
 * Plays a parking-sensor beep and a reverse sound while the engine runs in a negative gear, and
 * drives a distance parameter from the sensor reading. The activation flag comes from the
 * perception controller's event. The beep stops whenever the distance exceeds 3 or the sensor is
 * inactive. Both sounds stop when the engine is off or a gear of 0 or above is selected.
 */
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class ParkingSensorAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        private PlayingAudioId ParkingSound;
        private PlayingAudioId ReverseSound;
        private IVehiclePerceptionController vehiclePerception;
        private IGearbox gearbox;
        private IVehicle vehicle;
        private IEngine engine;
        private bool activated;

        protected override void InitManager()
        {
            // Components are read at init, so the main vehicle must already exist before
            // InitManager runs.
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<IEngine>();
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            vehiclePerception.OnParkingSensorActivated += OnParkingSensorActivate;
        }

        protected override void UpdateManager()
        {
            // Checked before the gear test, so a far or inactive sensor silences the beep even in
            // reverse.
            if (vehiclePerception.DistanceDetectedInParkingSensor > 3 || !activated)
            {
                StopEvent(ref ParkingSound);
            }

            if (!engine.IsWorking() || gearbox.Gear() >= 0)
            {
                StopEvent(ref ParkingSound);
                StopEvent(ref ReverseSound);
                return;
            }

            // The parameter is 1 minus distance over 3, so nearer obstacles give larger values; at
            // distance 3 it is 0.
            SetValue(AudioConstants.Parameters.Distance, 1 - vehiclePerception.DistanceDetectedInParkingSensor / 3);

            // Starting the beep reads the IsParkingSensorActivated property, while the stop test
            // above uses the flag set by the event.
            if (ParkingSound.IsNull() &&
             vehiclePerception.DistanceDetectedInParkingSensor <= 3 && vehiclePerception.IsParkingSensorActivated)
            {
                ParkingSound = PlayEvent(AudioConstants.Event.Sensor_Park_On);
            }

            if(ReverseSound.IsNull())
            {
                // These events are played without a linked object, unlike the other sounds here.
                ReverseSound = PlayEvent(AudioConstants.Event.Reverse_On);
            }
        }

        private void OnParkingSensorActivate(bool activate)
        {
            activated = activate;
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref ParkingSound);
            StopEvent(ref ReverseSound);

            // Unsubscribes only when the perception controller was fetched.
            if (vehiclePerception != null)
            {
                vehiclePerception.OnParkingSensorActivated -= OnParkingSensorActivate;
            }
        }
    }
}

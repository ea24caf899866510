/*
 * Plays rolling-on and rolling-off sounds for the main vehicle based on speed, and feeds a
 * velocity parameter on every tick. Above 0.5 km/h in either direction, it sets the earth surface
 * switch and starts the rolling loop once. When speed drops to 0.5 km/h or below, it stops the
 * loop and plays the off sound once.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class MachineryRollingAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService _vehicleService;

        private PlayingAudioId _rollingEvent;

        private bool _isRolling;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void UpdateManager()
        {
            var speed = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            // The absolute speed goes through Scale with bounds 0–150 and 0–1.
            var rpm = Mathf.Abs(speed).Scale(0,150,0,1);
            SetValue(AudioConstants.Parameters.Velocity, rpm);

            // A speed of 0.5 km/h or less in either direction counts as not rolling.
            if (Mathf.Abs(speed) > 0.5f)
            {
                if (!_isRolling)
                {
                    // The switch is set before the event, so the loop starts on the earth surface
                    // variant.
                    SetSwitch(AudioConstants.Switch.Rolling_Earth, _vehicleService.MainVehicle.Model3D.gameObject);
                    _rollingEvent = PlayEvent(AudioConstants.Event.Rolling_On, _vehicleService.MainVehicle.Model3D.gameObject);
                    _isRolling = true;
                }
            }
            else if(_isRolling)
            {
                   StopEvent(ref _rollingEvent);
                PlayEvent(AudioConstants.Event.Rolling_Off, _vehicleService.MainVehicle.Model3D.gameObject);
                _isRolling = false;

            }
        }

        private void OnVehicleReady()
        {
            // Base initialization is deferred to the vehicle-ready callback instead of running in
            // InitManager.
            base.InitManager();
        }
    }
}

/*
 * Produces the excavator engine sounds once the vehicle is ready. Each frame it sets an RPM
 * parameter and plays motor-on or motor-off one-shots when the engine's running state changes. A
 * cranking sound plays while the key is at Ignite, the engine is not running and the ignition is
 * not blocked. _wasStopped starts as true, so an engine already running on the first frame plays
 * the motor-on sound.
 */
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

/// <summary>
/// \class ExcavatorEngineAudioManager
/// Class for the sounds of the excavator engine.
/// </summary>

namespace TellaDor.Services.Audio.Managers
{
    public class ExcavatorEngineAudioManager : BaseAudioManager
    {
        [Inject]
        IVehicleService _vehicleService;
        IIgnitionController _ignitionKey;
        IEngine _engine;
        PlayingAudioId _currentEvent;
        bool isIgniting;
        bool _wasStopped = true;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref _currentEvent);
        }

        protected override void UpdateManager()
        {
            // RPM is scaled over the range 0 to MaxRpm. For example, 1500 of 3000 rpm gives 0.5.
            float scaledValue = MathUtils.Scale(_engine.Rpm(), 0, _engine.MaxRpm, 0, 1);
            SetValue(AudioConstants.Parameters.Rpm, scaledValue);

            if (_engine.IsWorking())
            {
                if (_wasStopped)
                {
                    PlayEvent(AudioConstants.Event.Motor_On, _vehicleService.MainVehicle.Model3D);
                }
                _wasStopped = false;
            }
            else
            {
                if (!_wasStopped)
                {
                    PlayEvent(AudioConstants.Event.Motor_Off, _vehicleService.MainVehicle.Model3D);
                }
                _wasStopped = true;
            }

            // The cranking sound starts once per ignition attempt. It stops as soon as the engine
            // catches, the key leaves Ignite, or the ignition becomes blocked.
            if (_ignitionKey.KeyStatus == IgnitionState.Ignite && !_engine.IsWorking() && !_ignitionKey.IsBlocked)
            {
                if (!isIgniting)
                {
                    _currentEvent = PlayEvent(AudioConstants.Event.Motor_In, _vehicleService.MainVehicle.Model3D);
                    isIgniting = true;
                }
            }
            else
            {
                // This runs on every frame outside cranking. Resetting isIgniting lets the next
                // attempt start the sound again.
                StopEvent(_currentEvent);
                isIgniting = false;
            }
        }

        private void OnVehicleReady()
        {
            _ignitionKey = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
        }
    }
}

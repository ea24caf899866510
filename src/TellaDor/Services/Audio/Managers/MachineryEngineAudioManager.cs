/*
 * Plays engine start, stop and cranking sounds for a machine and feeds a scaled rpm parameter on
 * every tick. The _wasStopped flag turns the engine's working state into edge events: one on sound
 * when it starts and one off sound when it stops. Separately, a cranking sound plays while the key
 * is at Ignite and the engine is not yet working, and is stopped once either condition ends.
 * Components come from the vehicle-ready callback.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    internal class MachineryEngineAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService _vehicleService;

        private IEngine _engine;
        private IIgnitionController _ignition;

        private PlayingAudioId _currentEvent;
        private bool isIgniting;
        /// <summary>
        /// Starts true, so an engine already running on the first update plays the on sound once.
        /// </summary>
        private bool _wasStopped = true;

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
            // Rpm goes through Scale with bounds 0–3000 and 0–1.
            var rpm = _engine.Rpm().Scale(0,3000,0,1);
            SetValue(AudioConstants.Parameters.Rpm, rpm);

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
            // Checked after the start/stop branch, so on the tick the engine catches, the on sound
            // has started and this else-path stops the cranking sound.
            if (_ignition.KeyStatus == IgnitionState.Ignite && !_engine.IsWorking())
            {

                if (!isIgniting)
                {
                    _currentEvent = PlayEvent(AudioConstants.Event.Motor_In, _vehicleService.MainVehicle.Model3D);
                    // The flag keeps the cranking sound from restarting on every tick while the
                    // key stays at Ignite.
                    isIgniting = true;
                }
            }
            else
            {
                StopEvent(ref _currentEvent);
                isIgniting = false;
            }
        }

        private void OnVehicleReady()
        {
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            _ignition = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
        }
    }
}

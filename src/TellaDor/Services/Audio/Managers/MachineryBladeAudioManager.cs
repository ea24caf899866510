/*
 * Plays arm and shovel hydraulic sounds for a bladed machine from its lift and tilt inputs while
 * the engine runs. Each channel keeps a handle and a playing flag. A nonzero input starts a pull
 * or push sound once, zero input stops it, and the flag prevents a restart on every tick. If the
 * engine stops while either channel plays, both are stopped and one shared stop sound plays. Blade
 * and engine come from the vehicle-ready callback.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class MachineryBladeAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService _vehicleService;

        private IMachineryBlade _bladeController;
        private IEngine _engine;

        private PlayingAudioId _currentArmEvent;
        /// <summary>
        /// Set when an arm sound starts and cleared when lift input returns to zero or the engine
        /// stops; this flag, not the handle, gates restarts.
        /// </summary>
        private bool _armIsPlaying;

        private PlayingAudioId _currentShovelEvent;
        private bool _shovelIsPlaying;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void UpdateManager()
        {
            var vehicleLinkedObject = _vehicleService.MainVehicle.Model3D;

            // With the engine off, blade inputs are ignored and no new sound starts.
            if (_engine.IsWorking())
            {
                if (_bladeController.LiftInput != 0)
                {
                    // Direction is chosen only at start; flipping the lift sign from +1 straight
                    // to -1, without passing through zero, keeps the first sound.
                    if (!_armIsPlaying)
                    {
                        StopEvent(_currentArmEvent);
                        // Positive lift input picks the pull sound, and negative input picks the
                        // push sound.
                        _currentArmEvent = PlayEvent(_bladeController.LiftInput > 0 ? AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, vehicleLinkedObject);
                        _armIsPlaying = true;
                    }
                }
                else
                {
                    StopEvent(ref _currentArmEvent);
                    _armIsPlaying = false;
                }

                if (_bladeController.TiltInput != 0)
                {
                    if (!_shovelIsPlaying)
                    {
                        StopEvent(_currentShovelEvent);
                        // Positive tilt picks the pull variant, and negative tilt picks the push
                        // variant; as with the arm, the choice is fixed until tilt returns to
                        // zero.
                        _currentShovelEvent = PlayEvent(_bladeController.TiltInput > 0 ? AudioConstants.Event.Sholve_On_Pull : AudioConstants.Event.Sholve_On_Push, vehicleLinkedObject);
                        _shovelIsPlaying = true;
                    }
                }
                else
                {
                    StopEvent(_currentShovelEvent);
                    _shovelIsPlaying = false;
                }
            }
            else
            {
                // If the engine stops mid-movement, the running sounds stop, one shared stop sound
                // plays and both flags reset.
                if (_armIsPlaying || _shovelIsPlaying)
                {
                    StopEvent(ref _currentArmEvent);
                    StopEvent(_currentShovelEvent);
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, vehicleLinkedObject);
                    _armIsPlaying = false;
                    _shovelIsPlaying = false;
                }
            }
        }

        private void OnVehicleReady()
        {
            _bladeController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IMachineryBlade>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
        }
    }
}

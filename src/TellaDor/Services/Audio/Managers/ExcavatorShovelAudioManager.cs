/*
 * Plays arm and shovel sounds for an excavator once the vehicle is ready. The arm channel responds
 * to boom or arm work, and the shovel channel to bucket or swing work. Each channel keeps an event
 * id and a playing flag, starts its event once when activity begins with the direction set by the
 * input sign, and stops it when the activity ends. If the engine stops while either channel is
 * playing, both events are stopped and a single stop sound plays.
 */
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

/// <summary>
/// \class ExcavatorShovelAudioManager
/// Class for the sounds of the excavator shovel.
/// </summary>

namespace TellaDor.Services.Audio.Managers
{
    public class ExcavatorShovelAudioManager : BaseAudioManager
    {
        [Inject]
        IVehicleService _vehicleService;
        IExcavator _controller;
        IEngine _engine;
        float _lastVariationTime;
        PlayingAudioId _currentArmEvent;
        bool _armIsPlaying;
        PlayingAudioId _currentShovelEvent;
        bool _shovelIsPlaying;
        bool _earthShovelPlaying;
        private GameObject _model3D;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            _controller = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavator>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            // When either component is missing, _model3D stays unset.
            if (ObjectUtil.IsNull(_controller) || ObjectUtil.IsNull(_engine))
            {
                return;
            }
            _model3D = _vehicleService.MainVehicle.Model3D;
        }

        protected override void UpdateManager()
        {
            if (_engine.IsWorking())
            {
                if (_controller.IsBoomWorking() || _controller.IsArmWorking())
                {
                    if (!_armIsPlaying)
                    {
                        StopEvent(ref _currentArmEvent); // Siempre se detiene lo que hubiera antes.
                        // A positive boom input picks the pull sound, otherwise push. The
                        // direction is fixed until the arm channel goes idle again.
                        _currentArmEvent = PlayEvent(_controller.GetBoomInput() > 0 ? AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, _model3D);
                        _armIsPlaying = true;
                    }
                }
                else
                {
                    StopEvent(ref _currentArmEvent); // Siempre se detiene lo que hubiera antes.
                    _armIsPlaying = false;
                }

                if (_controller.IsBucketWorking() || _controller.IsSwingWorking())
                {
                    if (!_shovelIsPlaying)
                    {
                        if (ObjectUtil.IsNotNull(_currentShovelEvent))
                        {
                            StopEvent(_currentShovelEvent);
                        }
                        // Only the bucket input sets the direction. For example, a swing with a
                        // bucket input of 0 plays push.
                        _currentShovelEvent = PlayEvent((_controller.GetBucketInput() > 0) ?
                            AudioConstants.Event.Sholve_On_Pull : AudioConstants.Event.Sholve_On_Push, _model3D);
                        _shovelIsPlaying = true;
                    }
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_currentShovelEvent))
                    {
                        StopEvent(_currentShovelEvent);
                    }
                    _shovelIsPlaying = false;
                }
            }
            else
            {
                // The stop sound plays only when a channel was active, so turning the engine off
                // while idle is silent.
                if (_armIsPlaying || _shovelIsPlaying)
                {
                    StopEvent(ref _currentArmEvent);
                    if (ObjectUtil.IsNotNull(_currentShovelEvent))
                    {
                        StopEvent(_currentShovelEvent);
                    }
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, _model3D);
                    _armIsPlaying = false;
                    _shovelIsPlaying = false;
                }
            }
        }
    }
}

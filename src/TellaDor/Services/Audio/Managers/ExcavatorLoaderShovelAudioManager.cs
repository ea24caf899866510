/*
 * Plays arm and shovel sounds for an excavator that has an openable front bucket. There are two
 * independent channels, each with its own event id and playing flag. The arm channel responds to
 * boom or arm work, and the shovel channel to bucket opening, bucket or swing work. Each channel
 * starts its event once when activity begins, choosing the direction from the input sign at that
 * moment, and stops it when the activity ends. If the engine stops while either channel is
 * playing, both are stopped and a single stop sound plays.
 */
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

/// <summary>
/// \class ExcavatorLoaderShovelAudioManager
/// Class for the sounds of the excavator loader shovel.
/// </summary>

namespace TellaDor.Services.Audio.Managers
{
    public class ExcavatorLoaderShovelAudioManager : BaseAudioManager
    {
        [Inject]
        IVehicleService _vehicleService;
        IExcavatorOpenableBucket _excavatorOpenableBucket;
        IExcavator _excavator;
        IEngine _engine;
        float _lastVariationTime;
        PlayingAudioId _currentArmEvent;
        bool _armIsPlaying;
        PlayingAudioId _currentShovelEvent;
        bool _shovelIsPlaying;
        bool _earthShovelPlaying;
        private GameObject _model3D;

        float _inactivityOffset = 0.2f;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            _excavatorOpenableBucket = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavatorOpenableBucket>();
            _excavator = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavator>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            // When either component is missing, _model3D stays unset. UpdateManager then returns
            // early only when the openable bucket is missing.
            if (ObjectUtil.IsNull(_excavatorOpenableBucket) || ObjectUtil.IsNull(_engine))
            {
                return;
            }
            _model3D = _vehicleService.MainVehicle.Model3D;
        }

        protected override void UpdateManager()
        {
            if (ObjectUtil.IsNull(_excavatorOpenableBucket))
            {
                return;
            }
            if (_engine.IsWorking())
            {
                if (_excavator.IsBoomWorking() || _excavator.IsArmWorking())
                {
                    if (!_armIsPlaying)
                    {
                        StopEvent(ref _currentArmEvent); // Siempre se detiene lo que hubiera antes.
                        // A positive boom input picks the pull sound, otherwise push. For example,
                        // arm-only movement with a boom input of 0 plays push.
                        _currentArmEvent = PlayEvent(_excavator.GetBoomInput() > 0 ? AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, _model3D);
                        _armIsPlaying = true;
                    }
                }
                else
                {
                    StopEvent(ref _currentArmEvent);
                    _armIsPlaying = false;
                }

                // Any of the three motions drives the shovel channel.
                if (_excavatorOpenableBucket.IsBucketOpeningWorking() ||
                    _excavator.IsBucketWorking() ||
                    _excavator.IsSwingWorking())
                {
                    if (!_shovelIsPlaying)
                    {
                        if (ObjectUtil.IsNotNull(_currentShovelEvent))
                        {
                            StopEvent(_currentShovelEvent);
                        }
                        // Pull is chosen when either the bucket input or the front bucket input is
                        // positive. For example, a bucket input of -1 with a front input of 0.5
                        // plays pull.
                        _currentShovelEvent = PlayEvent((_excavator.GetBucketInput() > 0 || _excavatorOpenableBucket.GetFrontBucketInput() > 0) ?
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
                    // Clearing the flag while idle lets the next shovel motion start a new event.
                    _shovelIsPlaying = false;
                }
            }
            else
            {
                // On engine stop the running events are stopped and a single stop sound is played.
                if (_armIsPlaying || _shovelIsPlaying)
                {
                    StopEvent(ref _currentArmEvent);
                    if (ObjectUtil.IsNotNull(_currentShovelEvent))
                    {
                        StopEvent(_currentShovelEvent);
                    }
                    // The stop sound plays only when a channel was active, so turning the engine
                    // off while idle is silent.
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, _model3D);
                    _armIsPlaying = false;
                    _shovelIsPlaying = false;
                }
            }
        }
    }
}

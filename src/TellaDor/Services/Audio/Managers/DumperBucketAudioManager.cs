/*
 * Plays the dumper bucket's movement sounds once the vehicle is ready. While the engine runs, each
 * frame starts a pull or push event when the bucket begins moving, chosen by the sign of the
 * input, and stops it when the movement ends. If the engine stops while a movement sound is
 * playing, that sound is stopped and a single stop sound plays. The _bucketIsPlaying flag makes a
 * movement event start only once per movement.
 */
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

/// <summary>
/// \class DumperBucketAudioManager
/// Class for the sounds of the dumper's bucket.
/// </summary>

namespace TellaDor.Services.Audio.Managers
{
    internal class DumperBucketAudioManager : BaseAudioManager
    {
        [Inject]
        IVehicleService _vehicleService;
        DumperControl _controller;
        IEngine _engine;
        private float _lastVariationTime;
        PlayingAudioId _currentBucketEvent;
        bool _bucketIsPlaying;
        float _inactivityOffset = 0.1f;

        protected override void InitManager()
        {
            // The controller and engine used by UpdateManager are assigned only in OnVehicleReady.
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            _controller = _vehicleService.MainVehicle.GetComponentInVehicle<DumperControl>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
        }

        protected override void FinalizeManager()
        {
        }
        protected override void UpdateManager()
        {
            GameObject model3D = _vehicleService.MainVehicle.Model3D;

            if (_engine.IsWorking())
            {
                if (IsBucketMoving())
                {
                    if (!_bucketIsPlaying)
                    {
                        if (ObjectUtil.IsNotNull(_currentBucketEvent))
                        {
                            StopEvent(_currentBucketEvent);
                        }
                        // The direction is fixed when the movement starts: positive input gives
                        // pull, and zero or negative gives push. Reversing the input while the
                        // bucket keeps moving does not restart the sound.
                        _currentBucketEvent = PlayEvent(_controller.input > 0 ?
                            AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, model3D);
                        _bucketIsPlaying = true;
                    }
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_currentBucketEvent))
                    {
                        StopEvent(_currentBucketEvent);
                    }
                    _bucketIsPlaying = false;
                }
            }
            else
            {
                if (_bucketIsPlaying)
                {
                    // The stop sound is only played when the engine stops during movement; the
                    // moving event is stopped first.
                    StopEvent(_currentBucketEvent);
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, model3D);
                    _bucketIsPlaying = false;
                }
            }
        }
        bool IsBucketMoving()
        {
            // Moving requires nonzero input and a position strictly between 0 and 1. Pushing
            // against an end stop (position 0 or 1) therefore counts as not moving and silences
            // the sound.
            return _controller.input != 0 && _controller.position > 0 && _controller.position < 1;
        }
    }
}

/*
 * Plays earth loading and dumping sounds for a machine from changes in its cargo containers' fill
 * ratio. On vehicle ready, it subscribes to the ratio-variation event of every container. The
 * first variation after a quiet period plays a dump sound if cargo fell, or a scoop sound if it
 * rose. Each variation stamps the time, and UpdateManager plays the two off sounds once no
 * variation has arrived for 0.2 s. FinalizeManager unsubscribes from each container.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class MachinerySandAudioManager : BaseAudioManager
    {
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        private VehiclePhysics.Specialized.ExcavatorControl _controller;
        private VehicleDynamics.IIgnitionController _ignitionController;

        private VehicleCargoContainer[] _vehicleCargoContainers;
        private float _lastVariationTime;
        /// <summary>
        /// Quiet time in seconds after the last variation before the off sounds play.
        /// </summary>
        private float _inactivityOffset = 0.2f;
        private float _lastPushingTime;

        private PlayingAudioId _currentArmEvent;
        private bool _armIsPlaying;

        private PlayingAudioId _currentShovelEvent;
        private bool _shovelIsPlaying;
        private bool _earthShovelPlaying;
        private GameObject _model3D;
        private bool _sandPushing;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void FinalizeManager()
        {
            // Iterates the array filled in OnVehicleReady, so finalization expects the
            // vehicle-ready callback to have run.
            foreach (var cargoContainer in _vehicleCargoContainers)
            {
                cargoContainer.OnRatioVariation -= OnRatioVariation;
            }
        }

        protected override void UpdateManager()
        {
            // Both timestamps use Time.timeSinceLevelLoad; for example, with the last variation at
            // 4.0 s, the off sounds fire on the first update at or after 4.2 s.
            if (Time.timeSinceLevelLoad - _lastVariationTime >= _inactivityOffset && _earthShovelPlaying)
            {
                PlayEvent(AudioConstants.Event.Drop_Earth_Off, _model3D);
                PlayEvent(AudioConstants.Event.Sholve_InOut_Off, _model3D);
                _earthShovelPlaying = false;
            }
        }

        private void OnVehicleReady()
        {
           _vehicleCargoContainers =  _vehicleService.MainVehicle.GetComponentsInVehicle<VehicleCargoContainer>();
           foreach (var cargoContainer in _vehicleCargoContainers)
           {
                cargoContainer.OnRatioVariation += OnRatioVariation;
           }
            _model3D = _vehicleService.MainVehicle.Model3D;
        }

        private void OnRatioVariation(float previouscargo, float newcargo)
        {
            if (!_earthShovelPlaying)
            {
                // Direction is decided only by the variation that starts the sound; later
                // variations in the same burst only refresh the timestamp.
                PlayEvent(previouscargo > newcargo ? AudioConstants.Event.Drop_Earth_On : AudioConstants.Event.Sholve_In_On, _vehicleService.MainVehicle.Model3D);
                _earthShovelPlaying = true;
            }

            _lastVariationTime = Time.timeSinceLevelLoad;
        }
    }
}

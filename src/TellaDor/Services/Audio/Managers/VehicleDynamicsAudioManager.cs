/*
 * Sends all of the main vehicle's Unity AudioSources to one mixer group and lowers that group
 * while a locution plays. InitManager reads an optional configured volume. It then routes the
 * sources either at once or when the vehicle service reports ready, and subscribes to speech start
 * and completion. On speech start, the exposed mixer parameter VehicleDynamicsVolumen is set to
 * _volume. On completion it goes back to the value read when the sources were routed.
 * FinalizeManager sets the parameter to 0 and unsubscribes.
 */
using DG.Tweening;
using TellaDor.Configuration;
using TellaDor.Services.Locutions;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleDynamicsAudioManager : BaseAudioManager
    {
        /// <summary>
        /// The value given to VehicleDynamicsVolumen during speech; -25 unless
        /// Configuration_VehicleVolume is set.
        /// </summary>
        private float _volume = -25.0f;

        [Inject] private IConfiguration _configuration;
        [Inject] private VehicleDynamics.IVehicleService _vehicleService;
        [Inject] private IGlobalLocutionService _globalLocutionService;

        /// <summary>
        /// Must contain a group matching VehicleDynamicsGroup and expose VehicleDynamicsVolumen.
        /// </summary>
        public AudioMixer _audioMixer;
        /// <summary>
        /// Read once when the sources are routed; it stays 0 if GetFloat fails or routing has not
        /// happened yet.
        /// </summary>
        private float _audioMixerGroupVolume;

        protected override void InitManager()
        {
            if (_configuration.TryGetValue("Configuration_VehicleVolume", out float configuredVolume))
            {
                _volume = configuredVolume;
            }

            if (_vehicleService.IsServiceReady)
            {
                SubscribeToVehicleService();
            }
            else
            {
                _vehicleService.OnServiceReady += OnVehicleServiceReady;
            }

            _globalLocutionService.OnSpeakStarted += OnSpeakStarted;
            _globalLocutionService.OnSpeakCompleted += OnSpeakCompleted;
        }

        void OnVehicleServiceReady(IService service)
        {
            // The handler removes itself, so routing runs only once.
            _vehicleService.OnServiceReady -= OnVehicleServiceReady;

            SubscribeToVehicleService();
        }

        void SubscribeToVehicleService()
        {
            // Takes the first matching group; with no match, indexing the empty array throws.
            AudioMixerGroup mixerGroup = _audioMixer.FindMatchingGroups("VehicleDynamicsGroup")[0];

            // Passing true includes inactive children, so sources that are enabled later are
            // routed too.
            foreach (AudioSource audioSource in _vehicleService.MainVehicle.Dynamics.VehicleBase.GetComponentsInChildren<AudioSource>(true))
            {
                audioSource.outputAudioMixerGroup = mixerGroup;
            }

            float value;

            if (_audioMixer.GetFloat("VehicleDynamicsVolumen", out value))
            {
                _audioMixerGroupVolume = value;
            }
        }

        protected override void FinalizeManager()
        {
            // Sets the parameter to 0 on shutdown rather than to the value read at routing.
            _audioMixer.SetFloat("VehicleDynamicsVolumen", 0);

            _globalLocutionService.OnSpeakStarted -= OnSpeakStarted;
            _globalLocutionService.OnSpeakCompleted -= OnSpeakCompleted;
        }

        private void OnSpeakStarted()
        {
            _audioMixer.SetFloat("VehicleDynamicsVolumen", _volume);
        }

        private void OnSpeakCompleted()
        {
            _audioMixer.SetFloat("VehicleDynamicsVolumen", _audioMixerGroupVolume);
        }
    }
}

/*
 * Plays a warning sound from one of two Unity audio sources as the main vehicle's brake assistant
 * device changes mode. The orange and red modes each play their own source, and the default, green
 * and yellow modes silence both. Once the vehicle service is ready, either at init or later
 * through its ready event, the object attaches to the vehicle model, subscribes to mode changes
 * and applies the current mode right away, so the sound matches the state without waiting for a
 * change. If the vehicle has no such device, the object destroys itself instead. Finalization
 * disables both sources and unsubscribes.
 */
using System;
using Zenject;
using VehicleDynamics;
using UnityEngine;
using TellaDor.Services.AWSCamera;
using VehiclePhysics;
using TellaDor.Services.EnvironmentService;
namespace TellaDor.Services.Audio.Managers
{
    public class BrakeAssistantAudioManager : BaseAudioManager
    {
        [Inject] private IVehicleService vehicleService;

        public AudioSource audioSourceOrange;
        public AudioSource audioSourceRed;

        private IBrakeAssistantDevice _brakeAssistantDevice;
        protected override void InitManager()
        {
            if (vehicleService.IsServiceReady)
            {
                SubscribeToBrakeAssistantDevice();
            }
            else
            {
                // The handler removes itself on its first call, so the subscription setup runs
                // only once even though the ready event may fire again.
                vehicleService.OnServiceReady += OnVehicleServiceReady;
            }

            audioSourceOrange.enabled = true;
            audioSourceRed.enabled = true;

        }

        private void OnVehicleServiceReady(IService service)
        {
            vehicleService.OnServiceReady -= OnVehicleServiceReady;
            SubscribeToBrakeAssistantDevice();
        }

        private void SubscribeToBrakeAssistantDevice()
        {
            // Parenting with a zeroed local position and rotation puts both audio sources at the
            // vehicle model's origin, so the warnings move with the vehicle.
            transform.SetParent(vehicleService.MainVehicle.Model3D.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            _brakeAssistantDevice = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IBrakeAssistantDevice>();
            if (_brakeAssistantDevice == null)
            {
                // Without a device there is nothing to listen to, so the whole manager object is
                // removed rather than left idle.
                Destroy(gameObject);
                return;
            }

            _brakeAssistantDevice.OnBrakeAssitantMode += OnBrakeAssitantMode;

            OnBrakeAssitantMode(_brakeAssistantDevice.CurrentMode);
        }

        protected override void FinalizeManager()
        {
            // Uses Unity's overloaded bool test, so a source that was already destroyed is skipped
            // instead of being touched.
            if (audioSourceOrange)
            {
                audioSourceOrange.enabled = false;
            }

            if (audioSourceRed)
            {
                audioSourceRed.enabled = false;
            }

            if (ObjectUtil.IsNotNull(_brakeAssistantDevice))
            {
                _brakeAssistantDevice.OnBrakeAssitantMode -= OnBrakeAssitantMode;
            }
        }

        private void OnBrakeAssitantMode(BrakeAssistantDevice.Mode mode)
        {
            switch (mode)
            {
                case BrakeAssistantDevice.Mode.DEFAULT:
                    StopAudioSources();
                    break;

                case BrakeAssistantDevice.Mode.GREEN:
                    StopAudioSources();
                    break;

                case BrakeAssistantDevice.Mode.YELLOW:
                    StopAudioSources();
                    break;

                case BrakeAssistantDevice.Mode.ORANGE:
                    PlayAudioSource(audioSourceOrange);
                    break;

                case BrakeAssistantDevice.Mode.RED:
                    PlayAudioSource(audioSourceRed);
                    break;

                default:
                    // Mode values outside the five handled cases throw instead of being ignored.
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }

        private void PlayAudioSource(AudioSource audioSource)
        {
            // Stopping both sources first means at most one warning plays at a time. For example,
            // going from ORANGE to RED stops the orange sound before the red one starts.
            StopAudioSources();
            audioSource.Play();
        }

        private void StopAudioSources()
        {
            audioSourceOrange.Stop();
            audioSourceRed.Stop();
        }
    }
}

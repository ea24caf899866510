/*
 * Starts the ambient sound on the main vehicle once the vehicle is ready, and plays the
 * ambient-off event when the manager finalizes.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class MinelandEnvironmentAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService _vehicleService;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void FinalizeManager()
        {
            PlayEvent(AudioConstants.Event.Amb_Off, _vehicleService.MainVehicle.Model3D);
        }

        private void OnVehicleReady()
        {
	        PlayEvent(AudioConstants.Event.Amb_On, _vehicleService.MainVehicle.Model3D);
        }
    }
}

/*
 * Plays a one-shot on the vehicle model each time the main vehicle's perception controller reports
 * an expansion joint sensor change: joint-in on activation, joint-out otherwise. The subscription
 * is made when the vehicle is ready and removed on finalize.
 */
using Zenject;
using VehicleDynamics;
using UnityEngine;
using TellaDor.Services.AWSCamera;
using VehiclePhysics;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Audio.Managers
{
    public class ExpansionJointAudioManager : BaseAudioManager
    {
        [Inject] private IVehicleService vehicleService;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            vehicleService.MainVehicle.PerceptionController.OnExpansionJointSensorActivated += OnExpansionJointSensorActivated;
        }

        public void OnExpansionJointSensorActivated(bool activate)
        {
            // No event id is kept, so every sensor change plays its own independent one-shot.
            PlayEvent(activate ? AudioConstants.Event.Joint_In : AudioConstants.Event.Joint_Out, vehicleService.MainVehicle.Model3D);
        }

        protected override void FinalizeManager()
        {
            vehicleService.MainVehicle.PerceptionController.OnExpansionJointSensorActivated -= OnExpansionJointSensorActivated;
        }
    }
}

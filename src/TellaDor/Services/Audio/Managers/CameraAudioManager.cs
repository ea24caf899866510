/*
 * Subscribes to the camera service's pivot-change event on init and unsubscribes on finalize. The
 * handler's body is empty, so pivot changes produce no sound.
 */
using Zenject;
using VehicleDynamics;
using UnityEngine;
using TellaDor.Services.AWSCamera;
using VehiclePhysics;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Audio.Managers
{
    public class CameraAudioManager : BaseAudioManager
    {
        [Inject] private IAWSCameraService cameraService;

        protected override void InitManager()
        {
            // This subscription must be undone in FinalizeManager so the service no longer holds
            // this handler.
            cameraService.OnCameraPivotChanged += OnPivotChanged;
        }

        protected override void FinalizeManager()
        {
            cameraService.OnCameraPivotChanged -= OnPivotChanged;
        }

        private void OnPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
        }
    }
}

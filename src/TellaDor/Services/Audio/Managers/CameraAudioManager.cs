using Zenject;
using VehicleDynamics;
using TellaDor.Services.Observables;
using UnityEngine;
using VehicleDynamics.Factory;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.MacropointsService;
using TellaDor.Dynamics;
using TellaDor.Services.DatabusService;
using VehiclePhysics;
using TellaDor.Services.Services.ImpactService;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.AI;
using TellaDor.Services.Services.AITrafficService;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Subscribes to camera pivot changes; the handler currently produces no sound.
    /// </summary>
    public class CameraAudioManager : BaseAudioManager
    {
        [Inject] private IAWSCameraService cameraService;

        protected override void InitManager()
        {
            cameraService.OnCameraPivotChanged += OnPivotChanged;
        }

        protected override void FinalizeManager()
        {
            // Must mirror the subscription in InitManager so the camera service holds no reference
            // after teardown.
            cameraService.OnCameraPivotChanged -= OnPivotChanged;
        }

        private void OnPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
        }
    }
}

/*
 * On each tick, passes numbered input action ids, each with the camera change it triggers, to
 * CheckInputAndDo from BasicPIInputProxy. The actions select the driving, external, traffic, scene
 * or head-out view, a numbered external or head-out position, or a camera configuration request.
 * IsReady reports the camera service's readiness.
 */
using Zenject;

namespace TellaDor.Services.scene.Input
{
    public class CameraInput : BasicPIInputProxy
    {
        [Inject]
        private IAWSCameraService _cameraService;

        [Inject]
        private IInputMapService _inputMapService;
        
        private System.Action _AWSCameraConfiguratorAction;

        /// <summary>
        /// Builds the configuration-request delegate once, and every tick reuses it.
        /// </summary>
        protected override void Init()
        {
            _AWSCameraConfiguratorAction = () => { _cameraService.RequestConfiguration(); };
        }

        protected override bool IsReady()
        {
            return _cameraService.IsServiceReady;
        }

        protected override void Tick()
        {
            // Only the driving camera turns the Rearviews input map on. Every other view turns it
            // off before switching.
            CheckInputAndDo(83, SetDrivingCamera);
            CheckInputAndDo
            (84, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false));
            CheckInputAndDo
            (85, () => SetCamera(AWSCamera.PIVOT_TYPE.TRAFFIC, false));
            CheckInputAndDo
            (86, () => SetCamera(AWSCamera.PIVOT_TYPE.SCENE, false));
            CheckInputAndDo
            (87, () => SetCamera(AWSCamera.PIVOT_TYPE.HEAD_OUT, false));
            CheckInputAndDo(218,_AWSCameraConfiguratorAction);
            // External positions 0 to 7 are bound to action ids that are not in position order.
            // For example, 350 selects position 1 and 344 selects position 3.
            CheckInputAndDo
            (343, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 0));
            CheckInputAndDo
            (350, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 1));
            CheckInputAndDo
            (349, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 2));
            CheckInputAndDo
            (344, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 3));
            CheckInputAndDo
            (345, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 4));
            CheckInputAndDo
            (346, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 5));
            CheckInputAndDo
            (347, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 6));
            CheckInputAndDo
            (348, () => SetCamera(AWSCamera.PIVOT_TYPE.EXTERNAL, false, 7));
            CheckInputAndDo
            (471, () => SetCamera(AWSCamera.PIVOT_TYPE.HEAD_OUT, false, 0));
            CheckInputAndDo
            (472, () => SetCamera(AWSCamera.PIVOT_TYPE.HEAD_OUT, false, 1));
        }
        /// <summary>
        /// Both overloads set the Rearviews map state before asking the camera service to switch.
        /// </summary>
        private void SetCamera(AWSCamera.PIVOT_TYPE pivotType, bool rearviewsMapEnabled)
        {
            _inputMapService.SetMapEnabled("Rearviews", rearviewsMapEnabled);
            _cameraService.SetCamera(pivotType);
        }
        
        private void SetCamera
           (AWSCamera.PIVOT_TYPE pivotType, bool rearviewsMapEnabled, int position)
        {
            _inputMapService.SetMapEnabled("Rearviews", rearviewsMapEnabled);
            _cameraService.SetCamera
               (pivotType, position);
        }
        
        private void SetDrivingCamera()
        {
            _inputMapService.SetMapEnabled("Rearviews", true);
            _cameraService.SetDrivingCamera();
        }
    }
}

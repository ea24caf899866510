/*
 * Handles an instructor camera panel. Camera buttons come in PI/PO pairs (next student, next
 * instructor, free, driving), alongside a clone toggle and a minimap toggle. Initialization
 * selects driving on both sides and turns clone on. While clone is on, choosing a PI camera also
 * selects the matching PO camera. Choosing a PO camera directly turns clone off, and clicking
 * clone copies the current PI choice to PO. The minimap toggle flips a local flag that is
 * forwarded to the optional minimap service.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_GeneralCamera : InstructorHComponent
    {
        private HDES_PI_GeneralCamera generalCameraDescriptor;
        [Inject(Optional = true)] protected IMiniMapService _minimapService;
        private bool minimapViewable;

        /// <summary>
        /// The next-instructor and driving buttons are subscribed only when present and active.
        /// OnDisable removes the same handlers, and the minimap listener is added on each show and
        /// removed in OnDisable.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            // Add listeners for buttons that are needed.
            generalCameraDescriptor.NextStudentCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable) && generalCameraDescriptor.NextInstructorCameraPISelectable.IsActive())
            {
                generalCameraDescriptor.NextInstructorCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            }

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPOSelectable) && generalCameraDescriptor.NextInstructorCameraPOSelectable.IsActive())
            {
                generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            }

            generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            generalCameraDescriptor.FreeCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;

            if (generalCameraDescriptor.DrivingCameraPISelectable != null && generalCameraDescriptor.DrivingCameraPISelectable.IsActive())
            {
                generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            }

            if (generalCameraDescriptor.DrivingCameraPOSelectable != null && generalCameraDescriptor.DrivingCameraPOSelectable.IsActive())
            {
                generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            }

            generalCameraDescriptor.CloneCameraSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.MinimapSelectable as Toggle)) {
                (generalCameraDescriptor.MinimapSelectable as Toggle).onValueChanged.AddListener(OnMinimapValueChanged);
            }
        }

        private void OnClickPISelectable(Selectable obj)
        {
            if (obj != null)
            {
                // The clone branch runs whether clone is being turned on or off, so in both cases
                // PO is set to match PI.
                if (obj == generalCameraDescriptor.CloneCameraSelectable)
                {
                    if (obj.GetComponent<Toggle>().isOn)
                    {
                        ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, true);
                    }
                    else
                    {
                        ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, false);
                    }

                    // Checked in order free, next instructor, next student, driving. Only the
                    // first selected PI camera is copied.
                    if (generalCameraDescriptor.FreeCameraPISelectable.GetComponent<Toggle>().isOn)
                    {
                        generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                    }
                    else
                    {
                        if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable) && generalCameraDescriptor.NextInstructorCameraPISelectable.GetComponent<Toggle>().isOn)
                        {
                            generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                        }
                        else
                        {
                            if (generalCameraDescriptor.NextStudentCameraPISelectable.GetComponent<Toggle>().isOn)
                            {
                                generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                            }
                            else
                            {
                                if (generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<Toggle>().isOn)
                                {
                                    generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The clicked button's own toggle is forced on, so a click never leaves it
                    // off.
                    if (ObjectUtil.IsNotNull(obj.GetComponent<Toggle>()))
                    {
                        obj.GetComponent<Toggle>().isOn = true;
                    }

                    // True for PI cameras. Their PO twin is selected only while clone is on.
                    if (obj != generalCameraDescriptor.NextInstructorCameraPOSelectable &&
                        obj != generalCameraDescriptor.NextStudentCameraPOSelectable &&
                        obj != generalCameraDescriptor.FreeCameraPOSelectable &&
                        obj != generalCameraDescriptor.DrivingCameraPOSelectable)
                    {
                        if (generalCameraDescriptor.CloneCameraSelectable.GetComponent<Toggle>().isOn)
                        {
                            if (obj == generalCameraDescriptor.FreeCameraPISelectable)
                            {
                                generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                            }
                            else
                            {
                                if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable) && obj == generalCameraDescriptor.NextInstructorCameraPISelectable)
                                {
                                    generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                                }
                                else
                                {
                                    if (obj == generalCameraDescriptor.NextStudentCameraPISelectable)
                                    {
                                        generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                                    }
                                    else
                                    {
                                        if (obj == generalCameraDescriptor.DrivingCameraPISelectable)
                                        {
                                            generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A direct PO choice no longer mirrors PI, so clone is switched off both
                        // as a toggle and visually.
                        generalCameraDescriptor.CloneCameraSelectable.GetComponent<Toggle>().isOn = false;
                        ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, false);
                    }
                }
            }
        }

        /// <summary>
        /// Start state: driving is selected on both sides and clone is on, matching the mirroring
        /// rule.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            generalCameraDescriptor = (HDES_PI_GeneralCamera)descriptor;

            generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<Toggle>().isOn = true;
            generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<Toggle>().isOn = true;
            generalCameraDescriptor.CloneCameraSelectable.GetComponent<Toggle>().isOn = true;
            ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, true);

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.MinimapSelectable) && ObjectUtil.IsNotNull(_minimapService) && !_minimapService.IsServiceReady) {
                _minimapService.OnServiceReady += OnMiniMapServiceReady;
            }
        }

        private void OnDisable()
        {
            generalCameraDescriptor.NextStudentCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable))
            {
                generalCameraDescriptor.NextInstructorCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            }

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPOSelectable))
            {
                generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            }

            generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.FreeCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;

            generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;

            generalCameraDescriptor.CloneCameraSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.MinimapSelectable as Toggle)) {
                (generalCameraDescriptor.MinimapSelectable as Toggle).onValueChanged.RemoveListener(OnMinimapValueChanged);
            }
        }

        /// <summary>
        /// The bool argument is ignored. ShowMiniMap flips the panel's own flag on each change
        /// instead.
        /// </summary>
        private void OnMinimapValueChanged(bool value)
        {
            ShowMiniMap();
        }

        /// <summary>
        /// Unsubscribes so this runs once. It forwards the flag only if the minimap was turned on
        /// before the service was ready.
        /// </summary>
        private void OnMiniMapServiceReady(IService service) {
            _minimapService.OnServiceReady -= OnMiniMapServiceReady;
            if (minimapViewable) {
                _minimapService.EnableMiniMap(minimapViewable);
            }
        }

        private void ShowMiniMap()
        {
            // The flag flips even when no minimap service is injected, so OnMiniMapServiceReady
            // can apply it later.
            minimapViewable = !minimapViewable;
            if (ObjectUtil.IsNotNull(_minimapService)) {
                _minimapService.EnableMiniMap(minimapViewable);
            }
        }
    }
}

/*
 * Handles left clicks on an instructor camera button, forwards them to the camera service, and
 * then raises OnClickPISelectable with this object's Selectable. A clone button switches the
 * service's clone view on or off from its Toggle. Any other button updates the cameras with its
 * button type, its target camera and its student-camera flag.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_CameraButton : AbstractHComponent, IPointerClickHandler
    {
        public event System.Action<Selectable> OnClickPISelectable;

        HDES_PI_CameraButton _cameraButtonDescriptor;
        IAWSPIPOCameraService _pipoCameraService;

        [Inject]
        void ResolveDependencies(IAWSPIPOCameraService cameraService)
        {
            _pipoCameraService = cameraService;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _cameraButtonDescriptor = descriptor as HDES_PI_CameraButton;
        }

        public override void ShowComponent(object screenData)
        {
        }

        #region IPointerClickHandler implementation

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (_cameraButtonDescriptor.IsCloneButton)
            {
                Debug.Log(string.Format("OnClick Clone [{0}]", this.gameObject.GetComponent<Toggle>().isOn));
                _pipoCameraService.CloneView = this.gameObject.GetComponent<Toggle>().isOn;
                if (_pipoCameraService.CloneView)
                {
                    _pipoCameraService.ChangePOViewToPI();
                }
                else
                {
                    _pipoCameraService.POLogicCamera.EnableFreeCameraInputEvents = false; 
                }
                
            }
            else
            {
                Debug.Log(string.Format("OnClick [{0}] on [{1}]", _cameraButtonDescriptor.CameraButtonType, _cameraButtonDescriptor.ApplyOnCamera ));
                if (_cameraButtonDescriptor.ApplyOnCamera == APPLY_ON_CAMERA.PO_CAMERA)
                {
                    _pipoCameraService.CloneView = false;
                }
                // A PO-only button first turns clone view off, so it targets just PO. While clone
                // view stays on, any other button is applied to BOTH cameras. Example: with clone
                // on, a button set to PI gives BOTH.
                APPLY_ON_CAMERA camera = _pipoCameraService.CloneView ? APPLY_ON_CAMERA.BOTH : _cameraButtonDescriptor.ApplyOnCamera;
                _pipoCameraService.UpdateCameras(_cameraButtonDescriptor.CameraButtonType, camera, _cameraButtonDescriptor.ShowStudentCamera);
            }

            OnClickPISelectable?.Invoke(this.GetComponent<Selectable>());
        }

        #endregion
    }
}

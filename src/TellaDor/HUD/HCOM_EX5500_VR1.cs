/*
 * Turns a VR leap interaction into an on/off toggle: OnNormal, OnHover and OnClick record the
 * status on the sibling HDES_EX5500_VR1 descriptor and show or hide its hover image, and a click
 * also flips isOn and swaps the status sprite. All state lives on the descriptor, which
 * InitializeComponent fetches, so it must run before any interaction call.
 */
using TellaDor.Services.VR;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_EX5500_VR1 : AbstractHComponent, IVRLeapInteractable
    {
        /// <summary>
        /// SceneVR service.
        /// </summary>
        [Zenject.Inject] private ISceneVRService _sceneVrService;

        /// <summary>
        /// Vehicle service.
        /// </summary>
        [Zenject.Inject] private VehicleDynamics.IVehicleService _vehicleService;

        /// <summary>
        /// Null until InitializeComponent runs.
        /// </summary>
        private HDES_EX5500_VR1 _desc;

        public override void ShowComponent(object screenData)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _desc = GetComponent<HDES_EX5500_VR1>();
            base.InitializeComponent(screen, descriptor);
        }

        private void SubscribeToBus()
        {
        }

        private void UnsubscribeToBus()
        {
        }

        public void OnNormal()
        {
            _desc.currentStatus = Status.NORMAL;
            _desc.imageHover.gameObject.SetActive(false);
        }

        public void OnHover()
        {
            _desc.currentStatus = Status.HOVER;
            _desc.imageHover.gameObject.SetActive(true);
        }

        public void OnClick()
        {
            _desc.currentStatus = Status.CLICKED;
            _desc.imageHover.gameObject.SetActive(false);
            Toggle();
        }

        private void Toggle()
        {
            // Example: isOn false becomes true and imageStatus shows spriteOn; the next click
            // shows spriteOff again.
            _desc.isOn = !_desc.isOn;
            _desc.imageStatus.sprite = _desc.isOn ? _desc.spriteOn : _desc.spriteOff;
        }

        public AbstractHComponentDescriptor Descriptor()
        {
            return _desc;
        }

        public Status CurrentStatus()
        {
            return _desc.currentStatus;
        }
    }
}

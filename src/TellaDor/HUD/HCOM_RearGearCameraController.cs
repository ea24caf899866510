/*
 * Shows the vehicle's auxiliary camera feeds in HUD frames only while reverse is engaged, for both
 * manual and automatic gearboxes. SetInitialValues looks up the vehicle's AuxCamerasDescriptor and
 * binds each camera's render texture to the HUD image with the same index. The gear callbacks then
 * enable or disable each camera together with its frame. The i-th camera and the i-th frame entry
 * must correspond, and the frame list must be at least as long as the camera list.
 */
using TellaDor.HUD;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_RearGearCameraController : GenericPanelHandler
    {
        private HDES_RearCameraInfo _rearCameraDescriptor;
        /// <summary>
        /// Assigned in SetInitialValues; EnableCameras reads it, so it must be set before the first
        /// gear event.
        /// </summary>
        private AuxCamerasDescriptor _auxCamerasDescriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _rearCameraDescriptor = GetComponent<HDES_RearCameraInfo>();
            
            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            _auxCamerasDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<AuxCamerasDescriptor>();

            for (var i = 0; i < _auxCamerasDescriptor.AuxCameras.Count; i++)
            {
                // A camera without a render texture leaves its HUD image unchanged.
                if (_auxCamerasDescriptor.AuxCameras[i].AuxCameraRenderTexture != null)
                {
                    _rearCameraDescriptor.RearCameraFramesImages[i].ForkCameraImage.texture = _auxCamerasDescriptor.AuxCameras[i].AuxCameraRenderTexture;
                }
            }
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, HandleAutomaticRearGear);
            databus.SubscribeOnChangeValue(DataBusKey.Gear, HandleManualRearGear);
        }
        
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, HandleAutomaticRearGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.Gear, HandleManualRearGear);
        }

        private void HandleManualRearGear(DataBusObject obj)
        {
            // A manual gear value of -1 enables the cameras; any other value disables them.
            var isGear = (int)obj.Value == -1;
            EnableCameras(isGear);        
        }

        private void HandleAutomaticRearGear(DataBusObject obj)
        {
            // Only automatic gear R enables the cameras.
            var isGear = (GearboxAutomaticGear) obj.Value == GearboxAutomaticGear.R;
            EnableCameras(isGear);
        }

        private void EnableCameras(bool enable)
        {
            for (var i = 0; i < _auxCamerasDescriptor.AuxCameras.Count; i++)
            {
                _auxCamerasDescriptor.AuxCameras[i].AuxCamera.enabled = enable;
                _rearCameraDescriptor.RearCameraFramesImages[i].ForkFrame.gameObject.SetActive(enable);
            }
        }
    }
}

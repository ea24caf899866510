/*
 * Connects the brake-assistant HUD panel to the vehicle's interior brake assistant device.
 * Subscription waits until the vehicle service is ready, then forwards status and mode events to a
 * BrakeAssistantHandler and pushes the device's current values at once. While the assistant is
 * disabled, the generic panel's indicator display calls are ignored, so they cannot reveal the
 * icon.
 */
using VehicleDynamics;
 
namespace TellaDor.HUD {
    public class HCOM_BrakeAssistantHandler : GenericPanelHandler {
        private HDES_BrakeAssistant _descriptor;
        private IBrakeAssistantDevice _brakeAssistantDevice;
        private BrakeAssistantHandler _brakeAssistantHandler;
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descriptor = (HDES_BrakeAssistant)descriptor;
            _descriptor.BrakeAssistant.enabled = false;
            _brakeAssistantHandler = new BrakeAssistantHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            if (_vehicleService.IsServiceReady) {
                SubscribeToBrakeAssistantDevice();
            } else {
                _vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
        }
        protected override void InitDict() {
            AddSprite(DataBusKey.BrakeAssistantStatus, _descriptor.BrakeAssistant);
        }
        protected override void DisplayIndicators(bool state) {
            if (_brakeAssistantHandler.Status == BrakeAssistantDevice.Status.DISABLED) {
                return;
            }
            SetActive(_descriptor.BrakeAssistant, state);
        }
 
        protected override void ForceDisplayIndicators(bool state) {
            if (_brakeAssistantHandler.Status == BrakeAssistantDevice.Status.DISABLED) {
                return;
            }
            base.ForceDisplayIndicators(state);
        }
 
        /// <summary>
        /// Unhooks the handler from the device so a closed panel receives no further events.
        /// </summary>
        protected override void Close() {
            base.Close();
            if (ObjectUtil.IsNotNull(_brakeAssistantDevice)){
                _brakeAssistantDevice.OnBrakeAssitantStatus -= _brakeAssistantHandler.OnBrakeAssitantStatus;
                _brakeAssistantDevice.OnBrakeAssitantMode -= _brakeAssistantHandler.OnBrakeAssitantMode;
            }
        }
 
        /// <summary>
        /// Unsubscribes itself so the subscription runs only once.
        /// </summary>
        private void OnVehicleServiceReady(TellaDor.Services.IService service) {
            _vehicleService.OnServiceReady -= OnVehicleServiceReady;
            SubscribeToBrakeAssistantDevice();
        }
 
        /// <summary>
        /// Marks the panel initialized even when the vehicle has no such device. The current status
        /// is pushed before the current mode so the mode colour sees the right status.
        /// </summary>
        private void SubscribeToBrakeAssistantDevice() {
            Initialized = true;
            _brakeAssistantDevice = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IBrakeAssistantDevice>();
            if (_brakeAssistantDevice == null) return;
            _brakeAssistantDevice.OnBrakeAssitantStatus += _brakeAssistantHandler.OnBrakeAssitantStatus;
            _brakeAssistantHandler.OnBrakeAssitantStatus(_brakeAssistantDevice.CurrentState);
            _brakeAssistantDevice.OnBrakeAssitantMode += _brakeAssistantHandler.OnBrakeAssitantMode;
            _brakeAssistantHandler.OnBrakeAssitantMode(_brakeAssistantDevice.CurrentMode);
        }
    }
}

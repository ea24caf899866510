/*
 * Feeds the same brake-assistant handler from telemetry instead of a device. Each Update reads
 * status and mode as floats and forwards them only when either differs from the last forwarded
 * pair.
 */
using TellaDor.Services.Telemetry;
using VehicleDynamics;
 
namespace TellaDor.HUD {
    public class HCOM_PI_BrakeAssistantHandler : GenericPanelHandlerPI {
        private HDES_BrakeAssistant _descriptor;
        private BrakeAssistantHandler _brakeAssistantHandler;
        private float _status;
        private float _mode;
 
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descriptor = (HDES_BrakeAssistant)descriptor;
            _descriptor.BrakeAssistant.enabled = false;
            _brakeAssistantHandler = new BrakeAssistantHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }
 
        protected override void InitDict() {
            AddSprite(TelemetryId.BrakeAssistantStatus, _descriptor.BrakeAssistant);
        }
 
        protected override void Update() {
            if (!Initialized) {
                return;
            }
            base.Update();
            // Both values must be present. They are truncated to int and cast to the enums, and
            // status goes first so mode colouring respects it; an unknown number makes the handler
            // throw.
            if (_telemetryService.TryGetValue(TelemetryId.BrakeAssistantStatus, out var status) && _telemetryService.TryGetValue(TelemetryId.BrakeAssistantMode, out var mode)) {
                if (!(_status != status || _mode != mode)) return;
                _status = status;
                _mode = mode;
                UpdateHandler((BrakeAssistantDevice.Status)(int)status, (BrakeAssistantDevice.Mode)(int)mode);
            }
        }
 
        /// <summary>
        /// Unlike the device-fed panel, this shows the indicator even while the assistant is
        /// disabled.
        /// </summary>
        protected override void DisplayIndicators(bool state) {
            SetActive(_descriptor.BrakeAssistant, state);
        }
        private void UpdateHandler(BrakeAssistantDevice.Status state, BrakeAssistantDevice.Mode mode) {
            _brakeAssistantHandler.OnBrakeAssitantStatus(state);
            _brakeAssistantHandler.OnBrakeAssitantMode(mode);
        }
    }
}

/*
 * Polls engine temperature from telemetry on each Update and passes changes to
 * EngineHeatingByImageHandler, which lights one image of the heat row. Ignition key −1 greys all
 * images, key 0 or above redraws from NeedleValueFor, and engine start replays the stored key. An
 * empty image array turns off both the polling and the drawing.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_EngineHeatingByImageHandler : GenericPanelHandlerPI
    {
        private HDES_GP_EngineHeatingByImage _descriptor;
        private EngineHeatingByImageHandler _engineHeatingByImageHandler;

        /// <summary>
        /// Last polled temperature; because it starts at 0, a first reading of exactly 0 calls no
        /// handler.
        /// </summary>
        private float _engineTemperature;

        /// <summary>
        /// The image handler is created before the base call, and SetInitialValues dereferences it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_EngineHeatingByImage)descriptor;

            _engineHeatingByImageHandler = new EngineHeatingByImageHandler(_descriptor, _descriptor.engineHeatingImages.totalImages);
            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _engineHeatingByImageHandler.SetInitialValues();
        }

        private void OnEngineTemperature(float value)
        {
            bool componentNotInitialized = _descriptor.engineHeatingImages.totalImages.Length == 0;
            if (componentNotInitialized)
            {
                return;
            }

            if (IsEngineRunning && KeyState >= 0)
            {
                // The polled temperature is passed on as is, while OnIgnitionKey uses
                // NeedleValueFor; either value is placed on the handler's 0–150 scale.
                _engineHeatingByImageHandler.SetSetEngineHeatingValue(value);
            }
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
            if (KeyState >= 0)
            {
                if (_descriptor.engineHeatingImages.totalImages.Length != 0)
                {
                    float value = NeedleValueFor(TelemetryId.EngineTemperature);
                    _engineHeatingByImageHandler.SetSetEngineHeatingValue(value);
                }
            }
            else if (KeyState == -1)
            {
                _engineHeatingByImageHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            if (IsEngineRunning)
            { 
                // Engine start replays the stored key, 0 by default; engine stop leaves the lit
                // image unchanged.
                OnIgnitionKey(GetValue(TelemetryId.IgnitionKey, 0));
            }
        }

        private void CheckValues()
        {
            bool componentNotInitialized = _descriptor.engineHeatingImages.totalImages.Length == 0;
            if(componentNotInitialized)
            {
                return;
            }

            if (_telemetryService.TryGetValue(TelemetryId.EngineTemperature, out float temp) && _engineTemperature != temp)
            {
                _engineTemperature = temp;
                OnEngineTemperature(temp);
            }
        }

        protected override void Update()
        {
            // Skips the base update and the polling until initialization has set the descriptor
            // that CheckValues reads.
            if (!Initialized)
            {
                return;
            }
            
            base.Update();
            CheckValues();
        }
    }
}

/*
 * Shows the fuel fill rate from polled telemetry as lit images. Update compares each fill-rate
 * reading with the last one seen and passes changes on; they are drawn only while the engine runs
 * with a key state of 0 or more. Key states of 0 or more and engine start redraw from
 * NeedleValueFor(FillRate), and key state -1 darkens all images.
 */
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class HCOM_PI_GasolineByImageHandler : GenericPanelHandlerPI
    {
        #region Variables
        private HDES_GP_GasolineByImage _descriptor;
        private GasolineByImageHandler _gasolineByImageHandler;
        /// <summary>
        /// Last fill rate read; because it starts at 0, a first reading of exactly 0 is not passed
        /// on.
        /// </summary>
        private float _fillRate;
        #endregion

        #region MonoBehaviour Methods
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_GasolineByImage)descriptor;
            _gasolineByImageHandler = new GasolineByImageHandler(_descriptor, _descriptor.gasolineImages.totalImages);

            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }
        #endregion

        #region DataBus
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            _gasolineByImageHandler.SetInitialValues();
        }
        void OnFillRate(float value)
        {
            if (_descriptor.gasolineImages.totalImages.Length == 0)
                return;

            if (IsEngineRunning && KeyState >= 0)
            {
                _gasolineByImageHandler.SetGasolineQuantity(value);
            }
        }
        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;

            if (KeyState >= 0)
            {
                if (_descriptor.gasolineImages.totalImages.Length > 0)
                {
                    float value = NeedleValueFor(TellaDor.Services.Telemetry.TelemetryId.FillRate);
                    _gasolineByImageHandler.SetGasolineQuantity(value);
                }
            }
            else if (KeyState == -1)
            {
                _gasolineByImageHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            // Sets the flag without calling the base method; stopping the engine leaves the images
            // unchanged.
            IsEngineRunning = isEngineRunning;

            if (IsEngineRunning)
                OnIgnitionKey(GetValue(TellaDor.Services.Telemetry.TelemetryId.IgnitionKey, 0));
        }

        void CheckValues()
        {
            // _fillRate is updated even when OnFillRate then ignores the value, so that reading is
            // not sent again; a later key or engine change reads it again.
            if (_descriptor.gasolineImages.totalImages.Length > 0 &&
               _telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.FillRate, out float value) &&
               _fillRate != value)
            {
                _fillRate = value;
                OnFillRate(value);
            }
        }

        protected override void Update()
        {
            if (!Initialized)
                return;

            base.Update();
            CheckValues();
        }
        #endregion
    }
}

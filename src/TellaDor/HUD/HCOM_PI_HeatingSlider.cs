/*
 * Drives a UI slider from engine temperature telemetry. Update polls the telemetry service each
 * frame through CheckValues, and a changed reading reaches the slider only while the engine is
 * running and the ignition key state is 0 or higher. Ignition and engine-running events re-read
 * the temperature directly, and a key state of -1 resets the slider to 0.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_HeatingSlider : GenericPanelHandlerPI
    {
        private HDES_GP_HeatingSlider _descriptor;

        /// <summary>
        /// Last temperature forwarded by CheckValues. It starts at 0, so a reading of exactly 0 is
        /// not forwarded until some other value has been seen first.
        /// </summary>
        private float _engineTemperature;

        #region Initialize

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_HeatingSlider) descriptor;
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }
        
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _descriptor.heatingSlider.value = 0;
        }

        #endregion

        #region TelemetryEvents

        private void OnEngineTemperature(float value)
        {
            if (_descriptor.heatingSlider == null)
            {
                return;
            }
            if (IsEngineRunning)
            {
                if (KeyState >= 0)
                {
                    SetEngineHeatingValue(value);
                }
            }
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
            if (KeyState >= 0)
            {
                if (_descriptor.heatingSlider != null)
                {
                    // The temperature is read directly here because CheckValues forwards only
                    // changes, so a temperature that has not changed since before the key turned
                    // would otherwise never reach the slider.
                    SetEngineHeatingValue(_telemetryService.GetValue(global::TellaDor.Services.Telemetry.TelemetryId.EngineTemperature));
                }
            }
            else if (KeyState == -1)
            {
                SetInitialValues();
            }
        }

        private void SetEngineHeatingValue(float value)
        {
            _descriptor.heatingSlider.value = value;
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            if (IsEngineRunning)
            {
                // Reruns the ignition logic with the current ignition key value, passing 0 as the
                // default, so the slider catches up when the engine starts without any temperature
                // change.
                OnIgnitionKey(this.GetValue<int>(TelemetryId.IgnitionKey, 0));
            }
        }

        #endregion

        private void CheckValues()
        {
            float currentTemp;
            if(_descriptor.heatingSlider != null)
            {
                if (_telemetryService.TryGetValue(global::TellaDor.Services.Telemetry.TelemetryId.EngineTemperature,out currentTemp ))
                {
                    if (_engineTemperature != currentTemp)
                    {
                        _engineTemperature = currentTemp;
                        OnEngineTemperature(currentTemp);
                    }
                }
            }
        }

        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            base.Update();
            this.CheckValues();
        }

        public override void ShowComponent(object screenData)
        {

        }
    }
}

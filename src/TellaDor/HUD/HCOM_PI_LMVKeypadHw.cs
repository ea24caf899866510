/*
 * Mirrors a vehicle keypad's hardware state onto HUD images and Unity toggles by polling a
 * telemetry service every frame instead of subscribing to a bus. InitDict registers images under
 * telemetry ids, and several images share one id so they switch together. Update calls
 * CheckValues, which reads each id and compares it with a cached last value. Only when the value
 * changes does it set the toggle or call ApplyOnPanel for that id. Hand brake, ABS failure and ABS
 * active images are gated by the key-active state read earlier in the same pass.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_LMVKeypadHw : GenericPanelHandlerPI
    {
        private HDES_PI_LMVKeypadHw _descriptor;

        /// <summary>
        /// Each cache holds the last value applied for one telemetry id. The caches start at 0 or
        /// false, so a first read of 0 changes nothing on screen, while a first read of 1 is
        /// applied.
        /// </summary>
        private float _batteryEnabledValue;
        private bool _keyActiveValue;
        private float _ledBlinkValue;
        private float _ledSolenValue;
        private bool _frontFogLightsValue;
        private bool _rearFogLightsValue;
        private float _handBrakeValue;
        private float _ledAbsValue;
        private bool _keyInputState;

        /// <summary>
        /// The raw ABS toggle state from telemetry.
        /// </summary>
        private bool _absInput;
        /// <summary>
        /// The key-gated value last sent to the ABS active image. It can differ from the raw
        /// reading while the key is off.
        /// </summary>
        private float _absKeyValue;


        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PI_LMVKeypadHw)descriptor;
            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void InitDict()
        {
            base.InitDict();

            if(_descriptor.BatteryEnabledImage != null)
                AddSprite(TelemetryId.BatteryEnabled,_descriptor.BatteryEnabledImage);
            
            // BatteryActiveImage and KeyEnabledImage are also filed under BatteryEnabled, so a
            // battery change shows or hides all three images together.
            if(_descriptor.BatteryActiveImage != null)
                AddSprite(TelemetryId.BatteryEnabled,_descriptor.BatteryActiveImage);
            
            if(_descriptor.KeyEnabledImage != null)
                AddSprite(TelemetryId.BatteryEnabled,_descriptor.KeyEnabledImage);
            
            if(_descriptor.KeyActiveImage != null)
                AddSprite(TelemetryId.DashboardSwitch,_descriptor.KeyActiveImage);
            
            if(_descriptor.BlinkCodeImage != null)
                AddSprite(TelemetryId.LedBlink,_descriptor.BlinkCodeImage);
            
            if(_descriptor.TermoIgnitionImage != null)
                AddSprite(TelemetryId.LedSolen,_descriptor.TermoIgnitionImage);
            
            // Both fog images, and the ABS enabled image below, share DashboardSwitch with the key
            // active image. They follow the key active state, not their own telemetry.
            if(_descriptor.ForwardFogImage != null)
                AddSprite(TelemetryId.DashboardSwitch,_descriptor.ForwardFogImage);
            
            if(_descriptor.RearFogImage != null)
                AddSprite(TelemetryId.DashboardSwitch,_descriptor.RearFogImage);
            
            if(_descriptor.HandBrakeImage != null)
                AddSprite(TelemetryId.HandBrake,_descriptor.HandBrakeImage);
            
            if(_descriptor.ABSFailure != null)
                AddSprite(TelemetryId.LedAbs,_descriptor.ABSFailure);
            
            if(_descriptor.ABSEnabledImage != null)
                AddSprite(TelemetryId.DashboardSwitch,_descriptor.ABSEnabledImage);
            
            if(_descriptor.ABSActiveImage != null)
                AddSprite(TelemetryId.AbsInput,_descriptor.ABSActiveImage);
        }

        protected override void Update()
        {
            base.Update();
            
            // Polls once per frame, after the base update.
            CheckValues();
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
        }

        /// <summary>
        /// Converts the float to a bool through ParseDataToT and applies it to every image
        /// registered under id.
        /// </summary>
        protected override void ApplyOnPanel(TelemetryId id, float value)
        {
            bool state = (bool)ParseDataToT(value, typeof(bool));
            
            foreach (Image image in sprites[id])
            {
                SetActive(image,state);
            }
        }

        /// <summary>
        /// Each section is skipped when its descriptor image or toggle is null. Each applies only
        /// on a change from its cache, so unchanged telemetry costs only a lookup.
        /// </summary>
        void CheckValues()
        {
            ////////////////////////////////////////////////////////////////////////////
            ///BATTERY ENABLED
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.BatteryEnabledImage != null && 
               _descriptor.KeyEnabledImage != null && 
               _descriptor.KeyEnabledImage != null)
            {
                // When the service has no value for the id, nothing is applied and the cached
                // value is kept.
                if (_telemetryService.TryGetValue(TelemetryId.BatteryEnabled, out float value))
                {
                    if (_batteryEnabledValue != value)
                    {
                        _batteryEnabledValue = value;
                        ApplyOnPanel(TelemetryId.BatteryEnabled, _batteryEnabledValue);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            ///KEY STATE
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.KeyToggle != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.KeyInputState, out float value))
                {
                    // Only exactly 1 counts as on; 0, 0.5 or 2 all give false.
                    bool valueBool = value == 1;
                    if (_keyInputState != valueBool)
                    {
                        _keyInputState = valueBool;
                        // The toggle mirrors the hardware key input directly and is not gated by
                        // the key active state.
                        SetTelemetryParam(_descriptor.KeyToggle, _keyInputState);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            //KEY ACTIVE
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.KeyActiveImage != null)
            {
                // This section runs before the hand brake and ABS sections, so they see this
                // frame's key state.
                if (_telemetryService.TryGetValue(TelemetryId.DashboardSwitch, out float value))
                {
                    bool valueBool = value == 1;
                    if (_keyActiveValue != valueBool)
                    {
                        _keyActiveValue = valueBool;
                        ApplyOnPanel(TelemetryId.DashboardSwitch, value);

                        // Resetting the gated caches makes the sections below recompute. Example:
                        // with the key on, a hand brake reading of 1 leaves _handBrakeValue at 1.
                        // When the key goes off, without the reset 1 equals 1 and the lamp would
                        // stay lit. With the reset, 0 differs from 1, the value is recomputed as 0
                        // and the lamp is hidden.
                        if (!_keyActiveValue)
                        {
                            _handBrakeValue = 0;
                            _ledAbsValue = 0;
                            _absKeyValue = 0;
                        }
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            //BLINK CODE
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.BlinkCodeImage != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.LedBlink, out float value))
                {
                    if (_ledBlinkValue != value)
                    {
                        _ledBlinkValue = value;
                        ApplyOnPanel(TelemetryId.LedBlink, _ledBlinkValue);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            //TERMO IGNITION
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.TermoIgnitionImage != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.LedSolen, out float value))
                {
                    if (_ledSolenValue != value)
                    {
                        _ledSolenValue = value;
                        ApplyOnPanel(TelemetryId.LedSolen, _ledSolenValue);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            //FRONT FOG LIGHTS
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.ForwardFogToggle != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.FrontFogLights, out float value))
                {
                    bool valueBool = value == 1 ;
                    if (_frontFogLightsValue != valueBool)
                    {
                        _frontFogLightsValue = valueBool;
                        SetTelemetryParam(_descriptor.ForwardFogToggle, _frontFogLightsValue);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            ///REAR FOG LIGHTS
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.RearFogToggle != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.RearFogLights, out float value))
                {
                    bool valueBool = value == 1 ;
                    if (_rearFogLightsValue != valueBool)
                    {
                        _rearFogLightsValue = valueBool;
                        SetTelemetryParam(_descriptor.RearFogToggle, _rearFogLightsValue);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            //HAND BRAKE
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.HandBrakeImage != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.HandBrake, out float value))
                {
                    if (_handBrakeValue != value)
                    {
                        // The cache stores the raw reading gated by the key: raw 1 with the key on
                        // gives 1, and raw 1 with the key off gives 0.
                        _handBrakeValue = value == 1 && _keyActiveValue ? 1f : 0f;
                        ApplyOnPanel(TelemetryId.HandBrake, _handBrakeValue);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            //ABS FAILURE
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.ABSFailure != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.LedAbs, out float value))
                {
                    if (_ledAbsValue != value)
                    {
                        // Same key gating as the hand brake, applied to the ABS failure lamp.
                        _ledAbsValue = value == 1 && _keyActiveValue ? 1f : 0f;
                        ApplyOnPanel(TelemetryId.LedAbs, _ledAbsValue);
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////
            //ABS INPUT
            ////////////////////////////////////////////////////////////////////////////
            if(_descriptor.ABSToggle != null)
            {
                if (_telemetryService.TryGetValue(TelemetryId.AbsInput, out float value))
                {
                    bool valueBool = value == 1 ;
                    // Re-enters when the raw state flips, or when the gated image value no longer
                    // matches the raw reading, such as after the key-off reset above.
                    if (_absInput != valueBool || _absKeyValue != value)
                    {
                        _absInput = valueBool;
                        SetTelemetryParam(_descriptor.ABSToggle, _absInput);
                        // Example: raw 1 with the key on gives 1 and shows the ABS active image.
                        // With the key off it gives 0 and hides the image, while the toggle still
                        // shows on.
                        _absKeyValue = _absInput && _keyActiveValue ? 1f : 0f;
                        // ABSActiveImage is the only image registered under AbsInput, so the image
                        // update is skipped when it is absent, though the toggle is still set.
                        if (_descriptor.ABSActiveImage != null)
                            ApplyOnPanel(TelemetryId.AbsInput, _absKeyValue);
                    }
                }
            }
        }
        void SetTelemetryParam(Toggle toggle, bool data)
        {
            // Assigning isOn raises the toggle's onValueChanged event when the value actually
            // changes.
            toggle.isOn = data;
        }
    }
}

/*
 * Drives the lights panel and an RG31 keypad panel from telemetry values polled every frame.
 * HCOM_PI_LightsHandler caches each light's last state. On a change it either calls the panel's
 * ApplyOnPanel or, for indicators and hazard, recomputes the blinker sides and hands them to
 * LightsHandler.CheckBlinkers. LightsHandler owns the blink coroutines and shows or hides images
 * through their alpha. The panel forwards its engine, key and initial-animation state to it, so
 * the handler can decide whether blinking is allowed. HCOM_PI_RG31KeypadHw copies ignition,
 * dashboard, lights, fog and hand-brake telemetry onto UI toggles and an image, and writes only
 * when a value changes.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_LightsHandler : GenericPanelHandlerPI
    {
        /// <summary>
        /// The descriptor decides which images exist, and every Update branch is skipped when its
        /// image is not assigned.
        /// </summary>
        private HDES_TP_Lights _descriptor;
        private LightsHandler _lightsHandler;
        private bool _isLightsFailure;

        /// <summary>
        /// These are the last applied states, and telemetry is compared against them so the panel
        /// is touched only on a change. All start false, so a first reading of 0 applies nothing
        /// and a first reading of 1 applies the light.
        /// </summary>
        private bool _positionLightsValue;
        private bool _dipLightsValue;
        private bool _highBeamLightsValue;
        private bool _frontFogLightsValue;
        private bool _rearFogLightsValue;
        private bool _warningLightsValue;
        /// <summary>
        /// Holds the raw indicator code truncated to int. It starts at 0, so a first reading of 0
        /// causes no blinker update.
        /// </summary>
        private int _indicatorsLightsValue;

        /// <summary>
        /// These sides are derived from the indicator code by OnBlinkerLights. They are kept so
        /// DisplayIndicators and OnWarningLights can pass the full blinker state to CheckBlinkers
        /// again.
        /// </summary>
        private bool _leftBlinkerValue;
        private bool _rightBlinkerValue;
        private bool _lightsFailureValue;

        /// <summary>
        /// Each overridden setter forwards the value to _lightsHandler, so the CheckBlinkers gate
        /// uses the same engine, key and animation state as the panel. _lightsHandler must already
        /// exist whenever one of these setters is assigned.
        /// </summary>
        protected override bool IsEngineRunning
        {
            set
            {
                base.IsEngineRunning = value;
                _lightsHandler.IsEngineRunning = value;
            }
        }

        protected override int KeyState
        {
            set
            {
                base.KeyState = value;
                _lightsHandler.KeyState = value;
            }
        }

        protected override bool IsInitialAnimation
        {
            set
            {
                base.IsInitialAnimation = value;
                _lightsHandler.IsInitialAnimation = value;
            }
        }

        /// <summary>
        /// The LightsHandler is built before base.InitializeComponent runs, so the forwarding
        /// setters have a target from base initialization onward. A setter reached earlier would
        /// dereference null.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Lights)descriptor;
            _lightsHandler = new LightsHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// Registers each assigned image under its telemetry id for the base panel's sprite lookup.
        /// Both blinker images are registered under TelemetryId.Indicators.
        /// </summary>
        protected override void InitDict()
        {
            if (_descriptor.PositionLights)
            {
                AddSprite(TelemetryId.PositionLights, _descriptor.PositionLights);
            }
            if (_descriptor.BeamLights)
            {
                AddSprite(TelemetryId.DipLights, _descriptor.BeamLights);
            }
            if (_descriptor.FullBeamLights)
            {
                AddSprite(TelemetryId.HighBeam, _descriptor.FullBeamLights);
            }
            if (_descriptor.LeftBlinker)
            {
                AddSprite(TelemetryId.Indicators, _descriptor.LeftBlinker);
            }
            if (_descriptor.RightBlinker)
            {
                AddSprite(TelemetryId.Indicators, _descriptor.RightBlinker);
            }
            if (_descriptor.FrontFogLights)
            {
                AddSprite(TelemetryId.FrontFogLights, _descriptor.FrontFogLights);
            }
            if (_descriptor.RearFogLights)
            {
                AddSprite(TelemetryId.RearFogLights, _descriptor.RearFogLights);
            }
            if (_descriptor.Warning)
            {
                AddSprite(TelemetryId.WarningLights, _descriptor.Warning);
            }
        }

        protected override void Update()
        {
            base.Update();

            float data;
            // Every light uses the same pattern. It is skipped if its image is absent or if
            // telemetry has no value yet. Only exactly 1 counts as on, so 0.5 or 2 read as off.
            // The panel is updated only when the result differs from the cached state.
            if (_descriptor.PositionLights)
            {
                if (_telemetryService.TryGetValue(TelemetryId.PositionLights, out data))
                {
                    var castedData = data == 1;
                    if (_positionLightsValue != castedData)
                    {
                        _positionLightsValue = castedData;
                        ApplyOnPanel(TelemetryId.PositionLights);
                    }
                }
            }

            if (_descriptor.BeamLights)
            {
                if (_telemetryService.TryGetValue(TelemetryId.DipLights, out data))
                {
                    var castedData = data == 1;
                    if (_dipLightsValue != castedData)
                    {
                        _dipLightsValue = castedData;
                        ApplyOnPanel(TelemetryId.DipLights);
                    }
                }
            }

            if (_descriptor.FullBeamLights)
            {
                if (_telemetryService.TryGetValue(TelemetryId.HighBeam, out data))
                {
                    var castedData = data == 1;
                    if (_highBeamLightsValue != castedData)
                    {
                        _highBeamLightsValue = castedData;
                        ApplyOnPanel(TelemetryId.HighBeam);
                    }
                }
            }

            // Indicators are read only when both blinker images exist. The cache compares the
            // truncated code, but OnBlinkerLights switches on the raw float, so 1.7 is stored as 1
            // yet selects neither side.
            if (_descriptor.LeftBlinker && _descriptor.RightBlinker)
            {
                if (_telemetryService.TryGetValue(TelemetryId.Indicators, out data))
                {
                    var castedData = (int)data;
                    if (_indicatorsLightsValue != castedData)
                    {
                        _indicatorsLightsValue = castedData;
                        OnBlinkerLights(TelemetryId.Indicators, data);
                    }
                }
            }

            if (_descriptor.FrontFogLights)
            {
                if (_telemetryService.TryGetValue(TelemetryId.FrontFogLights, out data))
                {
                    var castedData = data == 1;
                    if (_frontFogLightsValue != castedData)
                    {
                        _frontFogLightsValue = castedData;
                        ApplyOnPanel(TelemetryId.FrontFogLights);
                    }
                }
            }

            if (_descriptor.RearFogLights)
            {
                if (_telemetryService.TryGetValue(TelemetryId.RearFogLights, out data))
                {
                    var castedData = data == 1;
                    if (_rearFogLightsValue != castedData)
                    {
                        _rearFogLightsValue = castedData;
                        ApplyOnPanel(TelemetryId.RearFogLights);
                    }
                }
            }

            // The cache is updated before OnWarningLights runs, so CheckBlinkers receives the new
            // hazard state.
            if (_descriptor.Warning)
            {
                if (_telemetryService.TryGetValue(TelemetryId.WarningLights, out data))
                {
                    var castedData = data == 1;
                    if (_warningLightsValue != castedData)
                    {
                        _warningLightsValue = castedData;
                        OnWarningLights(TelemetryId.WarningLights, data);
                    }
                }
            }
        }

        /// <summary>
        /// When indicators are hidden, both blinker images are cleared first. CheckBlinkers then
        /// runs with the cached sides and hazard, which starts or stops blink coroutines according
        /// to the current gate.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            if (!state)
            {
                _lightsHandler.ShutoffBlinkers();
            }

            _lightsHandler.CheckBlinkers(_leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
        }

        /// <summary>
        /// Code 1 selects left only and 2 selects right only; any other value, including 0, clears
        /// both. Example: telemetry moving from 1 to 2 sets left false and right true, so
        /// CheckBlinkers ends the left loop and starts a right one. The hazard state is passed
        /// through unchanged.
        /// </summary>
        private void OnBlinkerLights(TelemetryId telemetryId, float value)
        {
            switch (value)
            {
                case 1f:
                    _leftBlinkerValue = true;
                    _rightBlinkerValue = false;
                    break;
                case 2f:
                    _leftBlinkerValue = false;
                    _rightBlinkerValue = true;
                    break;
                default:
                    _leftBlinkerValue = false;
                    _rightBlinkerValue = false;
                    break;
            }

            _lightsHandler.CheckBlinkers(_leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
        }

        /// <summary>
        /// The blink coroutines are reconciled first, and then the base panel is told the warning
        /// id changed so the warning image follows.
        /// </summary>
        private void OnWarningLights(TelemetryId telemetryId, float value)
        {
            _lightsHandler.CheckBlinkers(_leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
            ApplyOnPanel(telemetryId);
        }

        /// <summary>
        /// Stops the handler's coroutines when Unity destroys this component, so no blink loop
        /// keeps writing to the images afterwards.
        /// </summary>
        private void OnDestroy()
        {
            _lightsHandler.OnDestroy();
        }
    }

    /// <summary>
    /// This keypad panel copies selected telemetry states onto UI toggles and a hand-brake image
    /// each frame. It has no LightsHandler, so engine and key changes only update the base
    /// properties.
    /// </summary>
    public class HCOM_PI_RG31KeypadHw : GenericPanelHandlerPI
    {

        private HDES_PI_RG31KeypadHw _descriptor;

        private bool _lightsValue;
        private bool _keyActiveValue;
        private bool _keyEnabledValue;
        private bool _fogLightsValue;
        private bool _handBrakeValue;

        /// <summary>
		/// Initialize the component
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PI_RG31KeypadHw)descriptor;
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void Update()
        {
            base.Update();

            CheckValues();
        }

        /// <summary>
        /// Only stores the state in the base property; nothing in this class reacts to it directly.
        /// </summary>
        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
        }

        /// <summary>
        /// Converts the float to a bool through ParseDataToT and applies that one state to every
        /// sprite registered under the id.
        /// </summary>
        protected override void ApplyOnPanel(TelemetryId id, float value)
        {
            var data = (bool)ParseDataToT(value, typeof(bool));

            foreach (var sprite in sprites[id])
            {
                SetActive(sprite, data);
            }
        }

        /// <summary>
        /// Uses the same change-only pattern as the lights panel: exactly 1 means on, and a missing
        /// telemetry value leaves the control as it is. Assigning Toggle.isOn raises
        /// onValueChanged, so writing only on change also avoids a callback every frame.
        /// </summary>
        private void CheckValues()
        {
            float data;
            if (_descriptor.DashboardEnabledToggle)
            {
                if (_telemetryService.TryGetValue(TelemetryId.DashboardSwitch, out data))
                {
                    var castedData = data == 1;
                    if (_keyActiveValue != castedData)
                    {
                        _keyActiveValue = castedData;
                        SetTelemetryParam(_descriptor.DashboardEnabledToggle, _keyActiveValue);
                    }
                }
            }

            if (_descriptor.IgnitionToggle)
            {
                if (_telemetryService.TryGetValue(TelemetryId.KeyEnabled, out data))
                {
                    var castedData = data == 1;
                    if (_keyEnabledValue != castedData)
                    {
                        _keyEnabledValue = castedData;
                        SetTelemetryParam(_descriptor.IgnitionToggle, _keyEnabledValue);
                    }
                }
            }

            // The lights toggle follows position-light telemetry, not dip or high beam.
            if (_descriptor.LightsToggle)
            {
                if (_telemetryService.TryGetValue(TelemetryId.PositionLights, out data))
                {
                    var castedData = data == 1;
                    if (_lightsValue != castedData)
                    {
                        _lightsValue = castedData;
                        SetTelemetryParam(_descriptor.LightsToggle, _lightsValue);
                    }
                }
            }

            // The fog toggle follows front-fog telemetry only.
            if (_descriptor.FogLightsToggle)
            {
                if (_telemetryService.TryGetValue(TelemetryId.FrontFogLights, out data))
                {
                    var castedData = data == 1;
                    if (_fogLightsValue != castedData)
                    {
                        _fogLightsValue = castedData;
                        SetTelemetryParam(_descriptor.FogLightsToggle, _fogLightsValue);
                    }
                }
            }

            if (_descriptor.HandBrakeImage)
            {
                if (_telemetryService.TryGetValue(TelemetryId.HandBrake, out data))
                {
                    var castedData = data == 1;
                    if (_handBrakeValue != castedData)
                    {
                        _handBrakeValue = castedData;
                        SetActive(_descriptor.HandBrakeImage, _handBrakeValue);
                    }
                }
            }
        }

        private void SetTelemetryParam(Toggle toggle, bool data)
        {
            toggle.isOn = data;
        }
    }

    /// <summary>
    /// Blinks the left and right indicator images with coroutines and shows or hides images through
    /// their alpha. Blinking runs only while the gate in CheckBlinkers holds. When the gate closes,
    /// any running blink is stopped and both images are cleared.
    /// </summary>
    public class LightsHandler
    {
        /// <summary>
        /// Simplified version of HDES_TP_Lights so lights can be used by BP and TP
        /// </summary>
        private struct Descriptor
        {
            public Image PositionLights;
            public Image BeamLights;
            public Image FullBeamLights;
            public Image LeftBlinker;
            public Image RightBlinker;
            public Image FrontFogLights;
            public Image RearFogLights;
            public Image Warning;
        }

        /// <summary>
        /// Holds copies of the image references. Any image the chosen constructor does not set
        /// stays null, and SetActive ignores it.
        /// </summary>
        private Descriptor _descriptor;
        private ICoroutineService _coroutineService;

        /// <summary>
        /// LeftBlink and RightBlink read these loop flags. Each coroutine sets its own flag when it
        /// starts, and clearing the flag ends that loop at its next resume with the image hidden.
        /// </summary>
        private bool _isLeftBlinking;
        private bool _isRightBlinking;

        /// <summary>
        /// The enumerators of the running blink coroutines are kept so they can be passed to
        /// StopCoroutine. That happens when the hazard restarts both sides or the gate closes.
        /// </summary>
        private IEnumerator<float> _rightBlinkcoroutine;
        private IEnumerator<float> _LeftBlinkcoroutine;

        /// <summary>
        /// Seconds between toggles, so one full on-off cycle takes 0.6 seconds.
        /// </summary>
        private const float BlinkRate = 0.3f;

        public bool IsEngineRunning { get; set; }
        public int KeyState { get; set; }
        public bool IsInitialAnimation { get; set; }

        public LightsHandler(HDES_TP_Lights descriptor, ICoroutineService coroutineService)
        {
            _descriptor = new Descriptor()
            {
                PositionLights = descriptor.PositionLights,
                BeamLights = descriptor.BeamLights,
                FullBeamLights = descriptor.FullBeamLights,
                LeftBlinker = descriptor.LeftBlinker,
                RightBlinker = descriptor.RightBlinker,
                FrontFogLights = descriptor.FrontFogLights,
                RearFogLights = descriptor.RearFogLights,
                Warning = descriptor.Warning,
            };
            _coroutineService = coroutineService;
        }

        /// <summary>
        /// The BP descriptor supplies only the full-beam and blinker images; the other five stay
        /// null.
        /// </summary>
        public LightsHandler(HDES_BP_Lights descriptor, ICoroutineService coroutineService)
        {
            _descriptor = new Descriptor()
            {
                FullBeamLights = descriptor.FullBeamLights,
                LeftBlinker = descriptor.LeftBlinker,
                RightBlinker = descriptor.RightBlinker,
            };
            _coroutineService = coroutineService;
        }

        public void CheckBlinkers(bool leftBlinker, bool rightBlinker, bool warning)
        {
            // The gate reduces to not in the initial animation and either the engine running or
            // KeyState equal to 0. Example: engine off with KeyState 1 closes the gate and takes
            // the shutdown branch.
            if (!IsInitialAnimation && (IsEngineRunning || KeyState == 0 && !IsEngineRunning))
            {
                // A side keeps blinking while its own indicator or the hazard is on. Clearing its
                // flag lets its coroutine finish and leave the image hidden.
                if (_isLeftBlinking && !(leftBlinker || warning))
                {
                    _isLeftBlinking = false;
                }

                if (_isRightBlinking && !(rightBlinker || warning))
                {
                    _isRightBlinking = false;
                }

                if (leftBlinker && !_isLeftBlinking)
                {
                    _LeftBlinkcoroutine = LeftBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _LeftBlinkcoroutine);
                }

                if (rightBlinker && !_isRightBlinking)
                {
                    _rightBlinkcoroutine = RightBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _rightBlinkcoroutine);
                }

                // The hazard restarts both sides whenever either one is not already blinking. Both
                // new coroutines then start from hidden together and flash in phase. Example: with
                // left blinking and the hazard switched on, the left flag is true and the right is
                // false, so both sides are stopped and restarted.
                if (warning && (!_isLeftBlinking || !_isRightBlinking))
                {
                    if (_LeftBlinkcoroutine.IsNotNull())
                    {
                        _coroutineService.StopCoroutine(this, _LeftBlinkcoroutine);
                    }

                    if (_rightBlinkcoroutine.IsNotNull())
                    {
                        _coroutineService.StopCoroutine(this, _rightBlinkcoroutine);
                    }

                    _LeftBlinkcoroutine = LeftBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _LeftBlinkcoroutine);

                    _rightBlinkcoroutine = RightBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _rightBlinkcoroutine);
                }
            }
            else if (_isLeftBlinking || _isRightBlinking)
            {
                // Stopping the coroutines skips the SetActive(false) that follows their loops. For
                // that reason the flags are cleared here and ShutoffBlinkers hides both images
                // explicitly.
                if (_LeftBlinkcoroutine.IsNotNull())
                {
                    _coroutineService.StopCoroutine(this, _LeftBlinkcoroutine);
                }

                if (_rightBlinkcoroutine.IsNotNull())
                {
                    _coroutineService.StopCoroutine(this, _rightBlinkcoroutine);
                }

                _isRightBlinking = false;
                _isLeftBlinking = false;
                ShutoffBlinkers();
            }
        }

        /// <summary>
        /// Starts hidden, sets the flag, then inverts the image every blinkRate seconds, so the
        /// first visible state is on. When the flag is cleared, the image is left hidden.
        /// </summary>
        IEnumerator<float> LeftBlink(float blinkRate)
        {
            var lastStatus = false;
            SetActive(_descriptor.LeftBlinker, false);
            _isLeftBlinking = true;
            while (_isLeftBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descriptor.LeftBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }

            SetActive(_descriptor.LeftBlinker, false);
        }

        /// <summary>
        /// Mirrors LeftBlink for the right image and flag.
        /// </summary>
        IEnumerator<float> RightBlink(float blinkRate)
        {
            var lastStatus = false;
            SetActive(_descriptor.RightBlinker, false);
            _isRightBlinking = true;
            while (_isRightBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descriptor.RightBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }

            SetActive(_descriptor.RightBlinker, false);
        }

        /// <summary>
        /// Stops every coroutine this handler started and drops the enumerator references; the
        /// blink flags are not reset here.
        /// </summary>
        public void OnDestroy()
        {
            _coroutineService.StopAllCoroutines(this);
            _LeftBlinkcoroutine = null;
            _rightBlinkcoroutine = null;
        }

        /// <summary>
        /// Sets only the alpha to 1 or 0, which keeps the image's colour and leaves its GameObject
        /// active. A null or destroyed Image is ignored.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            if (!sprite)
            {
                return;
            }

            var c = sprite.color;
            c.a = set ? 1f : 0f;
            sprite.color = c;
        }

        /// <summary>
        /// Hides both blinker images without stopping running coroutines, which may show them again
        /// at their next toggle.
        /// </summary>
        public void ShutoffBlinkers()
        {
            SetActive(_descriptor.LeftBlinker, false);
            SetActive(_descriptor.RightBlinker, false);
        }
    }
}

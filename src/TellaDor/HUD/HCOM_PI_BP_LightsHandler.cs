/*
 * Drives beam and blinker indicators on a telemetry-polled panel through a LightsHandler, passing
 * it engine, key and initial-animation state. Update compares each telemetry value with a cached
 * copy and acts only on a change. Beam values go to ApplyOnPanel, the indicator code is decoded
 * into left and right flags, and the warning value is tracked as a bool. Every blinker or warning
 * change passes the full cached combination to CheckBlinkers.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_BP_LightsHandler : GenericPanelHandlerPI
    {
        HDES_BP_Lights _descriptor;
        private LightsHandler _lightsHandler;
        /// <summary>
        /// These hold the cached telemetry values and the decoded blinker state, all starting at 0
        /// or false, so first readings of 0 cause no update.
        /// </summary>
        private float _dipLightsValue;
        private float _highBeamLightsValue;
        private float _indicatorsLightsValue;
        private bool _leftBlinkerValue;
        private bool _rightBlinkerValue;
        private bool _warningLightsValue;

        protected override bool IsEngineRunning {
            set {
                base.IsEngineRunning = value;
                _lightsHandler.IsEngineRunning = value;
            }
        }

        protected override int KeyState
        {
            set {
                base.KeyState = value;
                _lightsHandler.KeyState = value;
            }
        }

        protected override bool IsInitialAnimation
        {
            set {
                base.IsInitialAnimation = value;
                _lightsHandler.IsInitialAnimation = value;
            }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BP_Lights) descriptor;
            _lightsHandler = new LightsHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            AddSprite(TelemetryId.DipLights, _descriptor.FullBeamLights);
            AddSprite(TelemetryId.HighBeam, _descriptor.FullBeamLights);
            // Both blinker sprites are registered under the single Indicators id, because Update
            // decodes one indicator code for both sides.
            if (_descriptor.LeftBlinker != null)
                AddSprite(TelemetryId.Indicators, _descriptor.LeftBlinker);
            if (_descriptor.RightBlinker != null)
                AddSprite(TelemetryId.Indicators, _descriptor.RightBlinker);
        }

        protected override void Update()
        {
            base.Update();
            if (_telemetryService.TryGetValue(TelemetryId.DipLights, out var dipLightsValue) && _dipLightsValue != dipLightsValue)
            {
                _dipLightsValue = dipLightsValue;
                ApplyOnPanel(TelemetryId.DipLights, _dipLightsValue);
            }

            if (_telemetryService.TryGetValue(TelemetryId.HighBeam, out var highBeamValue) && _highBeamLightsValue != highBeamValue)
            {
                _highBeamLightsValue = highBeamValue;
                ApplyOnPanel(TelemetryId.HighBeam);
            }

            if (_telemetryService.TryGetValue(TelemetryId.Indicators, out var indicatorsValue) && _indicatorsLightsValue != indicatorsValue)
            {
                _indicatorsLightsValue = indicatorsValue;
                OnBlinkerLights(TelemetryId.Indicators, indicatorsValue);
            }

            // The warning value is compared as a bool, so a change between 0 and 2 counts as no
            // change. The cached flag is updated before OnWarningLights runs, because that method
            // reads it.
            if(_telemetryService.TryGetValue(TelemetryId.WarningLights, out var warningLightsValue))
            {
                var value = warningLightsValue == 1;
                if (_warningLightsValue != value)
                {
                    _warningLightsValue = value;
                    OnWarningLights(TelemetryId.WarningLights, warningLightsValue);
                }
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);

            // When indicators are hidden, the blinkers are also shut off through the lights
            // handler.
            if (!state)
            {
                _lightsHandler.ShutoffBlinkers();
            }

            SetActive(_descriptor.FullBeamLights, TryRead(TelemetryId.DipLights) || TryRead(TelemetryId.HighBeam));
        }

        /// <summary>
        /// Decodes the indicator code: 1 means left and 2 means right, while any other value, such
        /// as 0 or 3, turns both off. The cached warning flag is passed along unchanged.
        /// </summary>
        private void OnBlinkerLights(TelemetryId telemetryId, float value)
        {
            switch (value)
            {
                case 1:
                    _leftBlinkerValue = true;
                    _rightBlinkerValue = false;
                    break;
                case 2:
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
        /// Ignores its arguments and uses the cached flags, so it relies on Update having stored
        /// the new warning state first.
        /// </summary>
        private void OnWarningLights(TelemetryId telemetryId, float value)
        {
            _lightsHandler.CheckBlinkers(_leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
        }
    }
}

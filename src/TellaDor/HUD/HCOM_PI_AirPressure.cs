/*
 * Runs the air-pressure gauge from telemetry. Instead of subscribing to a bus, it polls
 * BrakePressure on each Update and moves the needles only when the reading changes. It uses the
 * same AirPressure and NeedleHandler as the bus version and keeps its rules. Needles follow
 * pressure while the engine runs and the key state is at least zero. A positive key state redraws
 * them and forces the telltales on, and a key state of -1 with indicators off zeroes them. The
 * engine and key handlers return early until InitializeComponent has set Initialized.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    using TellaDor.Services.Telemetry;

    public class HCOM_PI_AirPressure : GenericPanelHandlerPI
    {
        HDES_TP_AirPressure _descriptor;
        AirPressure _airPressure;
        protected NeedleHandler _needleHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AirPressure)descriptor;

            _airPressure = new AirPressure(_descriptor, coroutineService);

            _needleHandler = new NeedleHandler(5f, _telemetryService, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;

            _airPressure.SetInitialValues(_needleHandler);
        }

        /// <summary>
        /// Last pressure seen, compared exactly with each new reading; it starts at 0, so a first
        /// reading of 0 moves nothing.
        /// </summary>
        float _brakePressure;
        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }

            base.Update();
            CheckBrakePreassure();
        }

        void CheckBrakePreassure()
        {
            float value;
            if (_telemetryService.TryGetValue(TelemetryId.BrakePressure, out value))
            {
                float brakePressure = (float)value;
                // The cached value changes even when the engine is off or the key is below zero,
                // so the later catch-up comes from SetAirPressureNeedles reading telemetry
                // directly, not from this check.
                if (brakePressure != _brakePressure)
                {
                    _brakePressure = brakePressure;
                    if (IsEngineRunning)
                    {
                        if (KeyState >= 0)
                        {
                            _airPressure.SetAirPressureNeedles(_needleHandler, brakePressure);
                        }
                    }
                }
            }
        }

        protected override void SetInitialValues()
        {
            _airPressure.SetInitialValues(_needleHandler);
            base.SetInitialValues();
        }
        protected override void OnEngineRunning(bool isEngineRunning)
        {
            if (!Initialized)
            {
                return;
            }

            base.OnEngineRunning(isEngineRunning);
            if (IsEngineRunning)
            {
                // The telemetry value is cast to int to serve as the key state.
                int keyState = (int)_telemetryService.GetValue(TelemetryId.IgnitionKey);
                OnIgnitionKey(keyState);
            }
        }
        protected override void OnIgnitionKey(int keyState)
        {
            if (!Initialized)
            {
                return;
            }

            base.OnIgnitionKey(keyState);

            if (KeyState > 0)
            {
                SetAirPressureNeedles();
                ForceDisplayIndicators(true);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            SetTelltales(state);

            // During the initial animation, a hide request leaves the needles untouched.
            if (IsInitialAnimation && !state)
            {
                return;
            }

            SetAirPressureNeedles();
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetTelltales(state);
            if (IsInitialAnimation)
            {
                if (state)
                {
                    SetAirPressureNeedles();
                    return;
                }
            }
            // Only the -1 key state, with indicators off, returns the needles to zero.
            if (KeyState == -1 && !state)
            {
                _airPressure.SetInitialValues(_needleHandler);
            }
        }

        void SetTelltales(bool state)
        {
            if (ObjectUtil.IsNotNull(_descriptor.MainPressureTelltale))
            {
                SetActive(_descriptor.MainPressureTelltale, state);
            }

            if (ObjectUtil.IsNotNull(_descriptor.SecondaryPressureTelltale))
            {
                SetActive(_descriptor.SecondaryPressureTelltale, state);
            }
        }

        void SetAirPressureNeedles()
        {
            // Reads telemetry directly rather than the cached _brakePressure, so a redraw uses the
            // current value even before Update has seen it.
            float brakePressure = (float)_telemetryService.GetValue(TelemetryId.BrakePressure);
            _airPressure.SetAirPressureNeedles(_needleHandler, brakePressure);
        }
    }
}

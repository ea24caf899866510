/*
 * Drives a FakeNeedles instance from the telemetry service. The key and engine callbacks rerun the
 * indicator animation, and Update polls the brake pedal each frame, forwarding it only when it
 * changes. Every entry point returns until Initialized is set.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;
namespace TellaDor.HUD
{
    public class HCOM_PI_FakeNeedles : GenericPanelHandlerPI
    {
        HDES_TP_FakeNeedles _descriptor;
        FakeNeedles _fakeNeedles;
        private NeedleHandler _needleHandler;
        float _brakePedal;

        [Inject] private IInputService _inputService;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_TP_FakeNeedles>();
            base.InitializeComponent(screen, descriptor);
            _fakeNeedles = new FakeNeedles(_descriptor, _inputService, coroutineService);
            _needleHandler = new NeedleHandler(5.0f, _telemetryService, coroutineService);
            _fakeNeedles.InitialState(_needleHandler);
            Initialized = true;
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            if (!Initialized)
                return;

            base.OnEngineRunning(isEngineRunning);

            // On any engine change, the current ignition key is read again from telemetry and
            // replayed.
            int value = (int)_telemetryService.GetValue(TelemetryId.IgnitionKey);
            OnIgnitionKey(value);
        }

        protected override void OnIgnitionKey(int keyState)
        {
            if (!Initialized)
                return;

            base.OnIgnitionKey(keyState);
            _fakeNeedles.IndicatorsAnimation(KeyState, IsEngineRunning, _needleHandler);
        }

        protected override void Update()
        {
            if (!Initialized)
                return;

            base.Update();
            CheckBrakePedal();
        }

        void CheckBrakePedal()
        {
            if (_telemetryService.TryGetValue(TelemetryId.BrakePedal, out float value))
            {
                // This is an exact float comparison; because _brakePedal starts at 0, a first
                // reading of 0 is not forwarded.
                if (value != _brakePedal)
                {
                    _brakePedal = value;
                    _fakeNeedles.SetBrakeNeedle(value, IsEngineRunning, _needleHandler);
                }
            }
        }
    }
}

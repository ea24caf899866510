/*
 * Runs the drivetrain indicators from telemetry and hands the drawing to a PPIndicatorsHandler.
 * Each Update polls Transfer and DifferentialLock and forwards a reading only when it differs from
 * the last one seen, so the transfer blink restarts only on a real change. The IsEngineRunning
 * override copies every assignment into the handler, which stores transfer and lock changes but
 * draws nothing while its flag is false.
 */
namespace TellaDor.HUD
{
    using VehicleDynamics;
    using UnityEngine.UI;
    using TellaDor.Services;
    using TellaDor.Services.Telemetry;

    public class HCOM_PI_PP_IndicatorsHandler : GenericPanelHandlerPI
    {
        HDES_PP_Indicators _descriptor;
        PPIndicatorsHandler _handler;

        bool _isEngineRunning;
        /// <summary>
        /// The setter dereferences _handler, so assigning the property before InitializeComponent
        /// creates the handler would throw.
        /// </summary>
        protected override bool IsEngineRunning
        {
            get
            {
                return _isEngineRunning;
            }
            set
            {
                _isEngineRunning = value;
                _handler.IsEngineRunning = _isEngineRunning;

            }
        }
        /// <summary>
        /// Last readings forwarded; both start at 0, so an initial reading of 0 is never forwarded.
        /// </summary>
        float _transferState;
        float _differentialLock;
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PP_Indicators)descriptor;

            _handler = new PPIndicatorsHandler(_descriptor, coroutineService);

            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void InitDict()
        {
            AddSprite(TelemetryId.DifferentialLock, _descriptor.Differential);
            // Both images are registered under the same DifferentialLock key.
            AddSprite(TelemetryId.DifferentialLock, _descriptor.Block1);
        }

        protected override void Update()
        {
            base.Update();
            float value;
            if (_telemetryService.TryGetValue(TelemetryId.Transfer, out value))
            {
                if (_transferState != value)
                {
                    TransferPosition(value);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.DifferentialLock, out value))
            {
                if (_differentialLock != value)
                {
                    LockPosition(value);
                }
            }
        }
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descriptor.Block1, GetValue<bool>(TelemetryId.DifferentialLock, state));
            // Differential also lights when the transmission is broken, matching SetLock.
            SetActive(_descriptor.Differential, _handler.IsTransmissionBroken || GetValue<bool>(TelemetryId.DifferentialLock, state));

            if (IsEngineRunning)
            {
                _handler.SetTransfer(true);
            }
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // When the engine runs, the SetTransfer call below ends by reapplying the stored lock,
            // which overrides these two images.
            SetActive(_descriptor.Differential, state);
            SetActive(_descriptor.Block1, state);

            _handler.SetTransfer(state);
        }

        void TransferPosition(float value)
        {
            _transferState = value;
            // The float is cast to int before the enum, so a reading of 1.7 becomes 1.
            _handler.TransferPosition((TransferState)(int)_transferState);
        }

        public void LockPosition(float value)
        {
            _differentialLock = value;
            // Only an exact 1 counts as locked; any other value, such as 0.5, unlocks.
            _handler.SetLock(_differentialLock == 1f);
        }
    }
}

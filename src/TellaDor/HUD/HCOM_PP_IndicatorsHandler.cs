/*
 * Runs the drivetrain indicators from the data bus and holds the PPIndicatorsHandler that the
 * telemetry version uses too. The panel subscribes to Transfer and DifferentialLock and passes
 * each change to the handler. The handler records the new state and, while its engine flag is set,
 * redraws the wheel, transfer-mode and lock images by setting their alpha to 1 or 0. A transfer
 * change runs a coroutine that blinks the new mode twice over four seconds before leaving it on.
 * Every SetTransfer call also reapplies the stored lock state.
 */
namespace TellaDor.HUD
{
    using VehicleDynamics;
    using UnityEngine;
    using UnityEngine.UI;

    public class HCOM_PP_IndicatorsHandler : GenericPanelHandler
    {
        HDES_PP_Indicators _descriptor;
        PPIndicatorsHandler _handler;

        bool _isEngineRunning;
        /// <summary>
        /// Every assignment is copied into the handler, which gates its own redraws on it.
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
        bool _differentialLock;
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PP_Indicators)descriptor;

            _handler = new PPIndicatorsHandler(_descriptor, coroutineService);

            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void InitDict()
        {
            AddSprite(DataBusKey.DifferentialLock, _descriptor.Differential);
            AddSprite(DataBusKey.DifferentialLock, _descriptor.Block1);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
            databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, LockPosition);
        }

        public void LockPosition(DataBusObject dataBusObject)
        {
            // The bus value is unboxed straight to bool, so the DifferentialLock key has to carry
            // a bool.
            _differentialLock = (bool)dataBusObject.Value;
            _handler.SetLock(_differentialLock);
        }

        void TransferPosition(DataBusObject obj)
        {
            // The boxed bus value is unboxed directly to TransferState with no conversion.
            _handler.TransferPosition((TransferState)obj.Value);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
            databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, LockPosition);
        }

        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descriptor.Block1, GetValue<bool>(DataBusKey.DifferentialLock, state));
            SetActive(_descriptor.Differential, _handler.IsTransmissionBroken || GetValue<bool>(DataBusKey.DifferentialLock, state));

            // Transfer images are redrawn only with the engine running; otherwise they keep what
            // they last showed.
            if (IsEngineRunning)
            {
                _handler.SetTransfer(true);
            }
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // The lock images follow state directly, but SetTransfer(true) still shows only the
            // stored mode's images, and its closing SetLock call overrides these two while the
            // engine runs.
            SetActive(_descriptor.Differential, state);
            SetActive(_descriptor.Block1, state);

            _handler.SetTransfer(state);
        }


    }

    /// <summary>
    /// Draws the transfer mode and lock images for both panel variants and owns the transfer blink
    /// coroutine.
    /// </summary>
    public class PPIndicatorsHandler
    {
        TellaDor.Services.ICoroutineService _coroutineService;
        HDES_PP_Indicators _descriptor;
        /// <summary>
        /// Set from outside; while true, Differential stays lit whatever the lock state.
        /// </summary>
        public bool IsTransmissionBroken;
        /// <summary>
        /// Kept even while the engine is off, so the next SetTransfer draws the latest mode.
        /// </summary>
        private TransferState _transferState;
        private bool _differentialLock;


        bool _isEngineRunning;
        public bool IsEngineRunning
        {
            get
            {
                return _isEngineRunning;
            }
            set
            {
                _isEngineRunning = value;
            }
        }

        /// <summary>
        /// Handle of the running blink, kept so a new transfer change can stop it before starting
        /// another.
        /// </summary>
        System.Collections.Generic.IEnumerator<float> _coroutine;

        public PPIndicatorsHandler(HDES_PP_Indicators descriptor, TellaDor.Services.ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        public void TransferPosition(TransferState transferState)
        {
            _transferState = transferState;

            // With the engine off only the state is kept and no blink starts.
            if (!IsEngineRunning)
            {
                return;
            }

            if (ObjectUtil.IsNotNull(_coroutine))
            {
                _coroutineService.StopCoroutine(this, _coroutine);
            }
            _coroutine = _coroutineService.StartCoroutine(this, Co_Transfer());
        }

        /// <summary>
        /// Shows the mode on, off, on and off at one-second steps, then on, so it settles about
        /// four seconds after the change.
        /// </summary>
        System.Collections.Generic.IEnumerator<float> Co_Transfer()
        {
            SetTransfer(true);
            yield return TellaDor.Services.CoroutineUtils.WaitForSeconds(1f);
            SetTransfer(false);
            yield return TellaDor.Services.CoroutineUtils.WaitForSeconds(1f);
            SetTransfer(true);
            yield return TellaDor.Services.CoroutineUtils.WaitForSeconds(1f);
            SetTransfer(false);
            yield return TellaDor.Services.CoroutineUtils.WaitForSeconds(1f);
            SetTransfer(true);
        }

        public void SetTransfer(bool state)
        {
            if (state)
            {
                // FourH lights all four wheels and 4H; TwoH lights only the rear wheels and 2H;
                // any other state lights all wheels, 4L and Block2.
                if (_transferState == TransferState.FourH)
                {
                    SetActive(_descriptor.WheelFL, true);
                    SetActive(_descriptor.WheelFR, true);
                    SetActive(_descriptor.WheelBL, true);
                    SetActive(_descriptor.WheelBR, true);
                    SetActive(_descriptor.Transfer4H, true);
                    SetActive(_descriptor.Transfer4L, false);
                    SetActive(_descriptor.Transfer2H, false);
                    SetActive(_descriptor.Block2, false);
                }
                else if (_transferState == TransferState.TwoH)
                {
                    SetActive(_descriptor.WheelFL, false);
                    SetActive(_descriptor.WheelFR, false);
                    SetActive(_descriptor.WheelBL, true);
                    SetActive(_descriptor.WheelBR, true);
                    SetActive(_descriptor.Transfer4H, false);
                    SetActive(_descriptor.Transfer4L, false);
                    SetActive(_descriptor.Transfer2H, true);
                    SetActive(_descriptor.Block2, false);
                }
                else
                {
                    SetActive(_descriptor.WheelFL, true);
                    SetActive(_descriptor.WheelFR, true);
                    SetActive(_descriptor.WheelBL, true);
                    SetActive(_descriptor.WheelBR, true);
                    SetActive(_descriptor.Transfer4H, false);
                    SetActive(_descriptor.Transfer4L, true);
                    SetActive(_descriptor.Transfer2H, false);
                    SetActive(_descriptor.Block2, true);
                }
            }
            else
            {
                // Off clears every transfer image; the two lock images are left to the SetLock
                // call below.
                SetActive(_descriptor.WheelFL, false);
                SetActive(_descriptor.WheelFR, false);
                SetActive(_descriptor.WheelBL, false);
                SetActive(_descriptor.WheelBR, false);
                SetActive(_descriptor.Transfer4H, false);
                SetActive(_descriptor.Transfer4L, false);
                SetActive(_descriptor.Transfer2H, false);
                SetActive(_descriptor.Block2, false);
            }

            // Reapplies the stored lock after each transfer redraw; it draws nothing while the
            // engine is off.
            SetLock(_differentialLock);
        }

        public void SetLock(bool differentialLock)
        {
            _differentialLock = differentialLock;

            // The new lock is still stored, so a later SetTransfer with the engine on shows it.
            if (!IsEngineRunning)
            {
                return;
            }

            SetActive(_descriptor.Block1, _differentialLock);
            SetActive(_descriptor.Differential, IsTransmissionBroken || _differentialLock);
        }

        public void SetActive(Image sprite, bool set)
        {
            Color color = sprite.color;
            // Only alpha changes, so the image keeps its tint and its enabled state.
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }
    }
}

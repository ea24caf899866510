/*
 * Shows vehicle warning lamps on a panel fed by the data bus: hand brake, ASR, ABS, ESP and their
 * engaged lamps, belt, differential lock, stop requests, stability sensor, wiper and airbag.
 * InitializeComponent casts the descriptor and builds the wiper handler. InitDict registers a
 * sprite for each present lamp under its bus key, and SubscribeToBus hooks each key to
 * ApplyOnPanel or ApplyReverseOnPanel and attaches to the wiper manager's play and stop events.
 * DisplayIndicators rebuilds the lamps from current bus values, while ForceDisplayIndicators sets
 * them to one state. UnsubscribeToBus mirrors SubscribeToBus call for call, so the two must change
 * together.
 */
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_AbsAsrOthers : GenericPanelHandler
    {
        /// <summary>
        /// Every override below dereferences this field, so calling any of them before
        /// InitializeComponent assigns it throws NullReferenceException.
        /// </summary>
        private HDES_TP_AbsAsrOthers _descriptor;
        private AbsAsrOthersHandler _handler;

        /// <summary>
        /// The guards on every use allow this injected manager to be null; DisplayIndicators then
        /// takes the wiper lamp from the panel state instead.
        /// </summary>
        [Inject] private IVehicleWiperManager _vehicleWiperManager;

        /// <summary>
        /// The cast throws InvalidCastException if the descriptor is not HDES_TP_AbsAsrOthers.
        /// _descriptor and _handler are set before the base call so they are ready for any override
        /// that call reaches, and Initialized is raised only after it returns.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AbsAsrOthers) descriptor;
            _handler = new AbsAsrOthersHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            base.InitDict();
            // A lamp gets a sprite only when the descriptor has it, and the same null checks gate
            // the subscriptions and display code below, so a missing lamp is skipped everywhere.
            // Wiper and Airbag get no sprite here; DisplayIndicators drives them directly.
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake)) AddSprite(DataBusKey.HandBrake, _descriptor.HandBrake);
            if (ObjectUtil.IsNotNull(_descriptor.ASR)) AddSprite(DataBusKey.Asr, _descriptor.ASR);
            if (ObjectUtil.IsNotNull(_descriptor.ABS)) AddSprite(DataBusKey.Abs, _descriptor.ABS);
            if (ObjectUtil.IsNotNull(_descriptor.ESP)) AddSprite(DataBusKey.Esp, _descriptor.ESP);
            if (ObjectUtil.IsNotNull(_descriptor.ASREngaged)) AddSprite(DataBusKey.AsrEngaged, _descriptor.ASREngaged);
            if (ObjectUtil.IsNotNull(_descriptor.ESPEngaged)) AddSprite(DataBusKey.EspEngaged, _descriptor.ESPEngaged);
            if (ObjectUtil.IsNotNull(_descriptor.Belt)) AddSprite(DataBusKey.Belt, _descriptor.Belt);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                AddSprite(DataBusKey.DifferentialLock, _descriptor.DifferentialLock);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                AddSprite(DataBusKey.StopRequestedByCommon, _descriptor.StopRequestedCommon);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                AddSprite(DataBusKey.StopRequestedByHandicapped, _descriptor.StopRequestedHandicapped);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                AddSprite(DataBusKey.StabilitySensor, _descriptor.StabilitySensor);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake)) databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            // ASR, ABS, ESP and Belt use the reverse handler, matching DisplayIndicators, which
            // lights these four when GetValue returns false.
            if (ObjectUtil.IsNotNull(_descriptor.ASR)) databus.SubscribeOnChangeValue(DataBusKey.Asr, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ABS)) databus.SubscribeOnChangeValue(DataBusKey.Abs, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ESP)) databus.SubscribeOnChangeValue(DataBusKey.Esp, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ASREngaged)) databus.SubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ESPEngaged)) databus.SubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.Belt)) databus.SubscribeOnWriteValue(DataBusKey.Belt, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                databus.SubscribeOnChangeValue(DataBusKey.StopRequestedByCommon, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                databus.SubscribeOnChangeValue(DataBusKey.StopRequestedByHandicapped, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                databus.SubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);
            
            // The wiper hooks need both a Wiper object and the injected manager; UnsubscribeToBus
            // tests the same pair so each += is matched by a -=.
            if (_descriptor.Wiper != null && ObjectUtil.IsNotNull(_vehicleWiperManager))
            {
                _vehicleWiperManager.OnPlayWiper += OnPlayWiper;
                _vehicleWiperManager.OnStopWiper += OnStopWiper;
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake)) databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ASR)) databus.UnsubscribeOnChangeValue(DataBusKey.Asr, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ABS)) databus.UnsubscribeOnChangeValue(DataBusKey.Abs, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ESP)) databus.UnsubscribeOnChangeValue(DataBusKey.Esp, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ASREngaged)) databus.UnsubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.ESPEngaged)) databus.UnsubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            // This removes a write handler, matching the belt's write subscription, so the
            // two calls pair up.
            if (ObjectUtil.IsNotNull(_descriptor.Belt)) databus.UnsubscribeOnWriteValue(DataBusKey.Belt, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                databus.UnsubscribeOnChangeValue(DataBusKey.StopRequestedByCommon, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                databus.UnsubscribeOnChangeValue(DataBusKey.StopRequestedByHandicapped, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                databus.UnsubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);
            
            if (_descriptor.Wiper != null && ObjectUtil.IsNotNull(_vehicleWiperManager))
            {
                _vehicleWiperManager.OnPlayWiper -= OnPlayWiper;
                _vehicleWiperManager.OnStopWiper -= OnStopWiper;
            }
        }

        /// <summary>
        /// ASREngaged and ESPEngaged are always cleared here and in ForceDisplayIndicators, so they
        /// light only through their bus subscriptions.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake))
                SetActive(_descriptor.HandBrake, this.GetValue(DataBusKey.HandBrake, state));
            if (ObjectUtil.IsNotNull(_descriptor.ASR)) SetActive(_descriptor.ASR, !this.GetValue(DataBusKey.Asr, state));
            if (ObjectUtil.IsNotNull(_descriptor.ABS)) SetActive(_descriptor.ABS, !this.GetValue(DataBusKey.Abs, state));
            if (ObjectUtil.IsNotNull(_descriptor.ESP)) SetActive(_descriptor.ESP, !this.GetValue(DataBusKey.Esp, state));
            if (ObjectUtil.IsNotNull(_descriptor.ASREngaged)) SetActive(_descriptor.ASREngaged, false);
            if (ObjectUtil.IsNotNull(_descriptor.ESPEngaged)) SetActive(_descriptor.ESPEngaged, false);
            if (ObjectUtil.IsNotNull(_descriptor.Belt)) SetActive(_descriptor.Belt, !this.GetValue(DataBusKey.Belt, state));
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                SetActive(_descriptor.DifferentialLock, this.GetValue(DataBusKey.DifferentialLock, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                SetActive(_descriptor.StopRequestedCommon, this.GetValue(DataBusKey.StopRequestedByCommon, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                SetActive(_descriptor.StopRequestedHandicapped, this.GetValue(DataBusKey.StopRequestedByHandicapped, state));
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                SetActive(_descriptor.StabilitySensor, this.GetValue(DataBusKey.StabilitySensor, state));
            // With the manager present, the wiper lamp follows GetWiperStatus() > 0, so a status
            // of 2 lights it and 0 clears it; without the manager it follows state.
            if (_descriptor.Wiper)
            {
                if (ObjectUtil.IsNotNull(_vehicleWiperManager))
                    _handler.SetWipers(_vehicleWiperManager.GetWiperStatus() > 0);
                else
                    _handler.SetWipers(state);
            }

            if (_descriptor.Airbag) SetActive(_descriptor.Airbag, state);
        }

        /// <summary>
        /// Sets each lamp to state without reading the bus, except ASREngaged and ESPEngaged, which
        /// are held off even when state is true; the wiper goes through the handler rather than
        /// SetActive.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake)) SetActive(_descriptor.HandBrake, state);
            if (ObjectUtil.IsNotNull(_descriptor.ASR)) SetActive(_descriptor.ASR, state);
            if (ObjectUtil.IsNotNull(_descriptor.ABS)) SetActive(_descriptor.ABS, state);
            if (ObjectUtil.IsNotNull(_descriptor.ESP)) SetActive(_descriptor.ESP, state);
            if (ObjectUtil.IsNotNull(_descriptor.ASREngaged)) SetActive(_descriptor.ASREngaged, false);
            if (ObjectUtil.IsNotNull(_descriptor.ESPEngaged)) SetActive(_descriptor.ESPEngaged, false);
            if (ObjectUtil.IsNotNull(_descriptor.Belt)) SetActive(_descriptor.Belt, state);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock)) SetActive(_descriptor.DifferentialLock, state);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon)) SetActive(_descriptor.StopRequestedCommon, state);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                SetActive(_descriptor.StopRequestedHandicapped, state);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor)) SetActive(_descriptor.StabilitySensor, state);
            if (_descriptor.Wiper)
            {
                _handler.SetWipers(state);
            }

            if (_descriptor.Airbag) SetActive(_descriptor.Airbag, state);
        }

        /// <summary>
        /// The Animator argument is unused. Because &amp;&amp; binds tighter than ||, the test
        /// passes when the engine runs or KeyState is 0; otherwise the play event is ignored and
        /// the lamp stays as it was.
        /// </summary>
        private void OnPlayWiper(UnityEngine.Animator obj)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _handler.SetWipers(true);
            }
        }

        /// <summary>
        /// Stop is not gated on engine or key, so the wiper lamp always turns off.
        /// </summary>
        private void OnStopWiper()
        {
            _handler.SetWipers(false);
        }
    }
}

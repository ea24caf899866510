/*
 * Shows the same warning lamps as the data-bus panel, but polls the telemetry service for them.
 * Update runs only after InitializeComponent has set Initialized. It then calls CheckValues for
 * the simple lamps and the wiper, CheckAbs for ABS, and CheckAsr and CheckEsp for the two systems
 * whose reading chooses between a base sprite and an engaged sprite. Each check keeps its last
 * reading in a float field and acts only when a new reading differs. DisplayIndicators rebuilds
 * the lamps from telemetry, and ForceDisplayIndicators sets them to one state.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_AbsAsrOthers : GenericPanelHandlerPI
    {
        private HDES_TP_AbsAsrOthers _descriptor;
        private AbsAsrOthersHandler _absAsrOthersHandler;
        /// <summary>
        /// These cached readings all start at 0f, so a first reading of 0 equals the cache and the
        /// checks in Update do not apply it.
        /// </summary>
        private float _asr;
        private float _handBrake;
        private float _abs;
        private float _esp;
        private float _differentialLock;
        private float _belt;
        private float _stopRequestedByCommon;
        private float _stopRequestedByHandicapped;
        private float _stabilitySensor;
        private float _wiperStatus;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AbsAsrOthers) descriptor;
            _absAsrOthersHandler = new AbsAsrOthersHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// ASREngaged, ESPEngaged, Wiper and Airbag get no sprite; CheckAsr, CheckEsp and the
        /// display methods set them directly.
        /// </summary>
        protected override void InitDict()
        {
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake)) AddSprite(TelemetryId.HandBrake, _descriptor.HandBrake);
            if (ObjectUtil.IsNotNull(_descriptor.ASR)) AddSprite(TelemetryId.Asr, _descriptor.ASR);
            if (ObjectUtil.IsNotNull(_descriptor.ABS)) AddSprite(TelemetryId.Abs, _descriptor.ABS);
            if (ObjectUtil.IsNotNull(_descriptor.ESP)) AddSprite(TelemetryId.Esp, _descriptor.ESP);
            if (ObjectUtil.IsNotNull(_descriptor.Belt)) AddSprite(TelemetryId.Belt, _descriptor.Belt);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                AddSprite(TelemetryId.DifferentialLock, _descriptor.DifferentialLock);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                AddSprite(TelemetryId.StopRequestedByCommon, _descriptor.StopRequestedCommon);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                AddSprite(TelemetryId.StopRequestedByHandicapped, _descriptor.StopRequestedHandicapped);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                AddSprite(TelemetryId.StabilitySensor, _descriptor.StabilitySensor);
        }

        protected override void DisplayIndicators(bool state)
        {
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake))
                SetActive(_descriptor.HandBrake, this.GetValue(TelemetryId.HandBrake, state));
            if (ObjectUtil.IsNotNull(_descriptor.ASR)) SetActive(_descriptor.ASR, !this.GetValue(TelemetryId.Asr, state));
            if (ObjectUtil.IsNotNull(_descriptor.ABS)) SetActive(_descriptor.ABS, !this.GetValue(TelemetryId.Abs, state));
            if (ObjectUtil.IsNotNull(_descriptor.ESP)) SetActive(_descriptor.ESP, !this.GetValue(TelemetryId.Esp, state));
            // The engaged lamps read the ASR and ESP telemetry as floats and light only on exactly
            // 2, the same value that CheckAsr and CheckEsp treat as engaged.
            if (ObjectUtil.IsNotNull(_descriptor.ASREngaged)) SetActive(_descriptor.ASREngaged, this.GetValue(TelemetryId.Asr, 0f) == 2);
            if (ObjectUtil.IsNotNull(_descriptor.ESPEngaged)) SetActive(_descriptor.ESPEngaged, this.GetValue(TelemetryId.Esp, 0f) == 2);
            if (ObjectUtil.IsNotNull(_descriptor.Belt)) SetActive(_descriptor.Belt, !this.GetValue(TelemetryId.Belt, state));
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                SetActive(_descriptor.DifferentialLock, this.GetValue(TelemetryId.DifferentialLock, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                SetActive(_descriptor.StopRequestedCommon, this.GetValue(TelemetryId.StopRequestedByCommon, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                SetActive(_descriptor.StopRequestedHandicapped, this.GetValue(TelemetryId.StopRequestedByHandicapped, state));
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                SetActive(_descriptor.StabilitySensor, this.GetValue(TelemetryId.StabilitySensor, state));
            if (_descriptor.Wiper)
            {
                // When telemetry has no wiper reading the lamp follows state; otherwise any
                // positive status lights it, so 1 lights it and 0 clears it.
                if (_telemetryService.TryGetValue(TelemetryId.WiperStatus, out float wiperStatus))
                    _absAsrOthersHandler.SetWipers(wiperStatus > 0);
                else
                    _absAsrOthersHandler.SetWipers(state);
            }

            if (_descriptor.Airbag) SetActive(_descriptor.Airbag, state);
        }

        /// <summary>
        /// Each lamp takes state except the engaged lamps, which are held off even when state is
        /// true.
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
                _absAsrOthersHandler.SetWipers(state);

            if (_descriptor.Airbag) SetActive(_descriptor.Airbag, state);
        }

        /// <summary>
        /// The guard keeps polling out until InitializeComponent finishes, since every check reads
        /// _descriptor and the handler.
        /// </summary>
        protected override void Update()
        {
            if (!Initialized) return;
            base.Update();
            CheckValues();
            CheckAbs();
            CheckAsr();
            CheckEsp();
        }

        /// <summary>
        /// Each block needs the lamp in the descriptor, a reading from telemetry and a value
        /// different from its cache; when TryGetValue fails, the cache and the panel stay as they
        /// were.
        /// </summary>
        private void CheckValues()
        {
            if (ObjectUtil.IsNotNull(_descriptor.HandBrake) &&
                _telemetryService.TryGetValue(TelemetryId.HandBrake, out float value) && value != _handBrake)
            {
                _handBrake = value;
                ApplyOnPanel(TelemetryId.HandBrake, _handBrake);
            }

            // Belt uses the reverse apply, matching the negated Belt value in DisplayIndicators.
            if (ObjectUtil.IsNotNull(_descriptor.Belt) &&
                _telemetryService.TryGetValue(TelemetryId.Belt, out float belt) && belt != _belt)
            {
                _belt = belt;
                ApplyReverseOnPanel(TelemetryId.Belt, _belt);
            }

            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock) &&
                _telemetryService.TryGetValue(TelemetryId.DifferentialLock, out float differentialLock) &&
                differentialLock != _differentialLock)
            {
                _differentialLock = differentialLock;
                ApplyOnPanel(TelemetryId.DifferentialLock, _differentialLock);
            }

            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon) &&
                _telemetryService.TryGetValue(TelemetryId.StopRequestedByCommon, out float stopRequestedByCommon) &&
                stopRequestedByCommon != _stopRequestedByCommon)
            {
                _stopRequestedByCommon = stopRequestedByCommon;
                ApplyOnPanel(TelemetryId.StopRequestedByCommon, _stopRequestedByCommon);
            }

            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped) &&
                _telemetryService.TryGetValue(TelemetryId.StopRequestedByHandicapped,
                    out float stopRequestedByHandicapped) && stopRequestedByHandicapped != _stopRequestedByHandicapped)
            {
                _stopRequestedByHandicapped = stopRequestedByHandicapped;
                ApplyOnPanel(TelemetryId.StopRequestedByHandicapped, _stopRequestedByHandicapped);
            }

            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor) &&
                _telemetryService.TryGetValue(TelemetryId.StabilitySensor, out float stabilitySensor) &&
                stabilitySensor != _stabilitySensor)
            {
                _stabilitySensor = stabilitySensor;
                ApplyOnPanel(TelemetryId.StabilitySensor, _stabilitySensor);
            }

            // A status of 0 turns the wiper lamp off; any other value, such as 1 or 2, goes to
            // OnPlayWiper, which still needs the engine or key gate. null is passed because
            // OnPlayWiper does not read its Animator argument.
            if (_descriptor.Wiper != null &&
                _telemetryService.TryGetValue(TelemetryId.WiperStatus, out float wiperStatus) &&
                wiperStatus != _wiperStatus)
            {
                _wiperStatus = wiperStatus;
                if (wiperStatus == 0)
                    OnStopWiper();
                else
                    OnPlayWiper(null);
            }
        }

        /// <summary>
        /// Unlike CheckAsr and CheckEsp, this is not gated on engine or key; a changed reading goes
        /// straight to ApplyReverseOnPanel.
        /// </summary>
        private void CheckAbs()
        {
            if (!_telemetryService.TryGetValue(TelemetryId.Abs, out float abs) || abs == _abs) return;
            _abs = abs;
            ApplyReverseOnPanel(TelemetryId.Abs, _abs);
        }

        /// <summary>
        /// Maps the ASR reading onto two sprites: 0 shows ASR only, 2 shows ASREngaged only, and
        /// any other value, such as 1, hides both. Outside the engine and key gate both are hidden
        /// whatever the value.
        /// </summary>
        private void CheckAsr()
        {
            // The cached value updates even when the engine and key gate hides both lamps; the
            // lamps come back through DisplayIndicators when the panel lights again.
            if (!_telemetryService.TryGetValue(TelemetryId.Asr, out float asr) || asr == _asr) return;
            _asr = asr;
            // Because && binds tighter than ||, this passes when the engine runs or KeyState is 0.
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                if (_asr == 0) // Not present and not engaged
                {
                    SetActive(_descriptor.ASR, true);
                    SetActive(_descriptor.ASREngaged, false);
                }
                else if (_asr == 2) // Present and engaged
                {
                    SetActive(_descriptor.ASR, false);
                    SetActive(_descriptor.ASREngaged, true);
                }
                else // Present and not engaged
                {
                    SetActive(_descriptor.ASR, false);
                    SetActive(_descriptor.ASREngaged, false);
                }
            }
            else
            {
                SetActive(_descriptor.ASR, false);
                SetActive(_descriptor.ASREngaged, false);
            }
        }

        /// <summary>
        /// Mirrors CheckAsr for ESP. For example, a reading going from 2 to 1 turns ESPEngaged off
        /// and leaves ESP off, and its cache also updates while the gate hides both lamps.
        /// </summary>
        private void CheckEsp()
        {
            if (!_telemetryService.TryGetValue(TelemetryId.Esp, out float esp) || esp == _esp) return;

            _esp = esp;
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                if (_esp == 0) // Not present and not engaged
                {
                    SetActive(_descriptor.ESP, true);
                    SetActive(_descriptor.ESPEngaged, false);
                }
                else if (_esp == 2) // Present and engaged
                {
                    SetActive(_descriptor.ESP, false);
                    SetActive(_descriptor.ESPEngaged, true);
                }
                else // Present and not engaged
                {
                    SetActive(_descriptor.ESP, false);
                    SetActive(_descriptor.ESPEngaged, false);
                }
            }
            else
            {
                SetActive(_descriptor.ESP, false);
                SetActive(_descriptor.ESPEngaged, false);
            }
        }

        /// <summary>
        /// Called only from CheckValues; if the gate fails, the non-zero reading is still cached
        /// there, so the lamp stays as it was until the reading changes again.
        /// </summary>
        private void OnPlayWiper(UnityEngine.Animator obj)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _absAsrOthersHandler.SetWipers(true);
            }
        }

        /// <summary>
        /// Not gated, so a wiper reading of 0 always clears the lamp.
        /// </summary>
        private void OnStopWiper()
        {
            _absAsrOthersHandler.SetWipers(false);
        }
    }
}

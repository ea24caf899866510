/*
 * Drives a failure warning panel. Oil-level, battery and low-oil-pressure icons follow bus change
 * values through the base ApplyOnPanel, while engine-failure, water-overheating and brake icons
 * follow Breakdown objects written to the bus. When the ignition key leaves -1, a 2-second lamp
 * test lights every icon, and DisplayIndicators then shows the real states; a return to -1 blanks
 * the panel. The shared _Caution flag controls the blinking Caution coroutine: clearing it ends
 * the loop, and code that finds a failure while the flag is false starts a new blinker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
	public class LPFailuresHandler : GenericPanelHandler
	{
		HDES_LP_Failures _descFailures;

        /// <summary>
        /// Starts at -1, so the first non -1 key value received triggers the lamp test in
        /// OnIgnitionKey.
        /// </summary>
        int _keyState = -1;
        /// <summary>
        /// _Caution is true while a Caution loop is running; setting it false makes that loop exit
        /// on its next 0.3 s tick and hide the caution sprite.
        /// </summary>
        bool _isEngineRunning, _isEngineFailure, _isOverHeatedEngine, _isBrakeOilPressureWarning, _isAirScrubberObstruction, _isTransmissionInterruption, _isWaterOverheating, _Caution;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
            _descFailures = GetComponent<HDES_LP_Failures>();

            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // Breakdown is handled on every write, while the three failure keys below redraw only
            // on change.
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.OilFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.LowMotorOilPressure, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.OilFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.LowMotorOilPressure, ApplyOnPanel);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Trace: -1 → 0 stores 0 and starts the 2 s lamp test; 0 → 1 only stores the new
            // value; 1 → -1 blanks all icons and stops a lamp test that is still running.
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1)
                {
                    StartCoroutine("InitialAnimation", 2f);
                }
            }
            else if (_keyState != -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState == -1)
                {
                    ForceDisplayIndicators(false);
                    StopCoroutine("InitialAnimation");
                }
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // Seeds the engine-off state so that ApplyOnPanel's gate is defined before any
            // EngineRunning value arrives.
            OnEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        protected override void InitDict()
        {
            base.InitDict();
            AddSprite(DataBusKey.OilFailure, _descFailures.EngineOilLevelWarning);
            AddSprite(DataBusKey.BatteryFailure, _descFailures.Battery);
            AddSprite(DataBusKey.LowMotorOilPressure, _descFailures.EngineOilPressureWarning);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Equivalent to "engine running or key state 0". Otherwise every sprite registered for
            // that key in InitDict is hidden. For example, with the key at 1 and the engine off,
            // an OilFailure change hides the oil-level icon. Only the keys registered in InitDict
            // are subscribed, so the sprites lookup finds them.
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                base.ApplyOnPanel(dataBusObject);

                // The !_Caution test keeps a second blinker from starting while one runs; once no
                // failure remains, clearing the flag ends the loop.
                if (IsAnyFailure() && !_Caution)
                {
                    StartCoroutine("Caution");
                }
                else if (!IsAnyFailure())
                {
                    _Caution = false;
                }
            }
            else
            {
                for (int i = 0; i < sprites[dataBusObject.Id].Count; i++)
                {
                    SetActive(sprites[dataBusObject.Id][i], false);
                }
            }
        }

        IEnumerator InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            // After the lamp test, false is passed as the second GetValue argument for keys the
            // bus may not hold yet.
            DisplayIndicators(false);
        }

        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descFailures.EngineOilLevelWarning, GetValue<bool>(DataBusKey.OilFailure, state));
            SetActive(_descFailures.Battery, GetValue<bool>(DataBusKey.BatteryFailure, state));
            SetActive(_descFailures.EngineFailure, _isEngineFailure);
            SetActive(_descFailures.EngineOverheatingFailure, _isOverHeatedEngine);
            SetActive(_descFailures.EngineOilPressureWarning, GetValue<bool>(DataBusKey.LowMotorOilPressure, state));
            SetActive(_descFailures.BrakeOilPressureWarning, _isBrakeOilPressureWarning);
            SetActive(_descFailures.AirScrubberObstruction, _isAirScrubberObstruction);
            SetActive(_descFailures.TransmissionInterruption, _isTransmissionInterruption);
            SetActive(_descFailures.WaterOverheating, _isWaterOverheating);
            // When a failure exists and a blinker is already running, nothing changes here. With
            // no failures, the caution sprite is set to state, which is false after the lamp test.
            if (IsAnyFailure() && !_Caution)
            {
                StartCoroutine("Caution");
            }
            else if (!IsAnyFailure())
            {
                _Caution = false;
                SetActive(_descFailures.Caution, state);
            }
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descFailures.EngineOilLevelWarning, state);
            SetActive(_descFailures.Battery, state);
            SetActive(_descFailures.EngineFailure, state);
            SetActive(_descFailures.EngineOverheatingFailure, state);
            SetActive(_descFailures.EngineOilPressureWarning, state);
            SetActive(_descFailures.BrakeOilPressureWarning, state);
            SetActive(_descFailures.AirScrubberObstruction, state);
            SetActive(_descFailures.TransmissionInterruption, state);
            SetActive(_descFailures.WaterOverheating, state);
            // Cleared before hiding so that a running blinker exits and does not keep toggling the
            // sprite.
            _Caution = false;
            SetActive(_descFailures.Caution, state);
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
            {
                bool active = ((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).IsBrokenDown;
                // Only these three Ids change a flag and an icon. Any Breakdown write still
                // re-evaluates the caution below.
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.EngineFailure)
                {
                    _isEngineFailure = active;
                    SetActive(_descFailures.EngineFailure, active);
                }
                else if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.Overheating)
                {
                    _isWaterOverheating = active;
                    SetActive(_descFailures.WaterOverheating, active);
                }
                else if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.BrakeFailure)
                {
                    _isBrakeOilPressureWarning = active;
                    SetActive(_descFailures.BrakeOilPressureWarning, active);
                }
                
                // This runs whatever the key or engine state is, and starts the blinker without
                // checking _Caution first.
                if (IsAnyFailure())
                {
                    StartCoroutine("Caution");
                }
                else
                {
                    _Caution = false;
                }
            }
        }

        /// <summary>
        /// Combines the three bus-backed failure keys read through TryRead with the six local
        /// flags. The || operator stops at the first true value.
        /// </summary>
        bool IsAnyFailure()
        {
            return TryRead(DataBusKey.OilFailure)
            || TryRead(DataBusKey.BatteryFailure)
            || _isEngineFailure
            || _isOverHeatedEngine
            || TryRead(DataBusKey.LowMotorOilPressure)
            || _isBrakeOilPressureWarning
            || _isAirScrubberObstruction
            || _isTransmissionInterruption
            || _isWaterOverheating;
        }

        IEnumerator Caution()
        {
            // The sprite starts hidden and the first pass shows it, so each 0.3 s tick flips it:
            // 0.3 s on, 0.3 s off.
            bool lastStatus = false;
            SetActive(_descFailures.Caution, false);
            _Caution = true;
            while (_Caution)
            {
                lastStatus = !lastStatus;
                SetActive(_descFailures.Caution, lastStatus);
                yield return new WaitForSeconds(0.3f);
            }
            // Leaves the caution sprite hidden once the flag has been cleared.
            SetActive(_descFailures.Caution, false);
        }
    }
}

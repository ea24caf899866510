/*
 * Drives the dumper failure lamps and a blinking Caution lamp from data bus values. Bus callbacks
 * feed ApplyOnPanel and OnVehicleBreakdown, which light single lamps and then ask IsAnyFailure
 * whether to start the Caution coroutine or clear the _Caution flag that keeps it blinking. The
 * ignition key callback runs a two-second lamp test on the first move away from key state -1, and
 * forces every lamp off when the state returns to -1. Engine-running and key state are cached in
 * fields, and ApplyOnPanel only updates lamps while the engine runs or the key state is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class DPFailuresHandler : GenericPanelHandler
    {
        /// <summary>
        /// Fetched from the same GameObject before base initialization; InitDict, the lamp setters
        /// and every handler dereference it.
        /// </summary>
        private HDES_DP_Failures _descFailures;
        private bool _isEngineRunning;

        /// <summary>
        /// Failure flags that IsAnyFailure ORs together with the battery and oil pressure bus
        /// values; engine failure and overheating are written by OnVehicleBreakdown.
        /// </summary>
        private bool _isEngineFailure;
        private bool _isTransmissionFailure;
        private bool _isTransmissionOilFilterFailure;
        private bool _isWaterOverheating;
        private bool _isAirPressureWarning;

        /// <summary>
        /// While true, the Caution coroutine keeps blinking; setting it false ends that loop at its
        /// next 0.3 s tick, and the coroutine then hides the lamp.
        /// </summary>
        private bool _Caution = false;

        /// <summary>
        /// Last ignition key state seen; -1 is the starting value and the state in which
        /// IndicatorsAnimation forces all lamps off.
        /// </summary>
        private int _keyState = -1;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descFailures = GetComponent<HDES_DP_Failures>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);
            // DumpPosition is routed through ApplyOnPanel even though it has no image entry;
            // ApplyOnPanel recognises it by id.
            databus.SubscribeOnChangeValue(DataBusKey.DumpPosition, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.DumpPosition, ApplyOnPanel);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // Seeds the engine as stopped, so ApplyOnPanel ignores updates until the bus reports
            // the engine running or the key state is 0.
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        protected override void InitDict()
        {
            base.InitDict();

            // Only these two keys get image lists; ApplyOnPanel uses this map to choose between
            // the base handler and the hide-all branch, so DumpPosition, having no entry, is
            // handled on its own.
            AddSprite(DataBusKey.MotorOilPressure, _descFailures.EngineOilPressureWarning);
            AddSprite(DataBusKey.BatteryFailure, _descFailures.Battery);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Equivalent to "engine running or key state 0"; in every other case the images mapped
            // to this key are hidden instead of updated.
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                if (dataBusObject.Id == DataBusKey.DumpPosition)
                {
                    SetActive(_descFailures.TipperPositionFailure, DumpPosition(dataBusObject));
                }

                if (sprites.ContainsKey(dataBusObject.Id))
                {
                    base.ApplyOnPanel(dataBusObject);
                }              
                // The _Caution check stops a second Caution coroutine from starting while one is
                // already blinking; once no failure remains, clearing the flag stops the blinking.
                if (IsAnyFailure() && !_Caution)
                {
                    StartCoroutine("Caution");

                }
                else if (!IsAnyFailure()) {

                    _Caution = false;
               
                }
                
            }

            else if (sprites.ContainsKey(dataBusObject.Id)) {
                // Engine off and key state not 0: every image mapped to this key is hidden,
                // whatever the value.
                foreach (Image image in sprites[dataBusObject.Id])
                {
                    
                    SetActive(image, false);
                }
            }
               
        }


        private bool DumpPosition(DataBusObject dataBusObject)
        {
            // Value must be a boxed float or the cast throws; 0.04 leaves the tipper lamp off,
            // while 0.05 and above light it.
            return (float)dataBusObject.Value >= 0.05f;
        }

        #region Keyswitch animation
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // The first transition away from -1 stores the new state and starts the two-second
            // lamp test; later changes only update the state unless they return to -1.
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2f);
            }
            else
            {
                if (_keyState != -1)
                {
                    _keyState = (int)dataBusObject.Value;
                    if (_keyState == -1)
                    {
                        // Key back at -1: hide everything, clear the Caution flag and stop the
                        // lamp test; StopCoroutine by name only stops coroutines started by name,
                        // which is how InitialAnimation is started.
                        ForceDisplayIndicators(false);
                        StopCoroutine("InitialAnimation");
                    }
                }
            }
        }

        private IEnumerator InitialAnimation(float seconds)
        {
            // All lamps, Caution included, stay lit for the test period and are then replaced by
            // the real states.
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        /// <summary>
        /// state is used only as the second argument of the bus reads and for the Caution lamp when
        /// nothing has failed; the other lamps come from the cached flags or the current dump
        /// position.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            SetActive(_descFailures.TransmissionFailure, _isTransmissionFailure);
            SetActive(_descFailures.Battery,GetValue<bool>(DataBusKey.BatteryFailure, state));
            SetActive(_descFailures.EngineFailure ,_isEngineFailure);
            SetActive(_descFailures.TransmissionOilFilterFailure, _isTransmissionOilFilterFailure);
            SetActive(_descFailures.EngineOilPressureWarning, GetValue<bool>(DataBusKey.MotorOilPressure, state));
            // Wraps the current dump position (0 if absent) in a bus object, so the same 0.05
            // threshold as live updates applies.
            SetActive(_descFailures.TipperPositionFailure, DumpPosition(new DataBusObject(DataBusKey.DumpPosition, GetValue<float>(DataBusKey.DumpPosition, 0f))));
            SetActive(_descFailures.AirPressureWarning, _isAirPressureWarning);
            SetActive(_descFailures.WaterOverheating, _isWaterOverheating);
            if (IsAnyFailure())
            {
                StartCoroutine("Caution");

            }
            else {

                _Caution = false;
                SetActive(_descFailures.Caution, state);

            }
        }

        /// <summary>
        /// Sets every lamp to state and clears _Caution, so a blinking Caution coroutine exits at
        /// its next tick.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descFailures.TransmissionFailure, state);
            SetActive(_descFailures.Battery, state);
            SetActive(_descFailures.EngineFailure, state);
            SetActive(_descFailures.TransmissionOilFilterFailure, state);
            SetActive(_descFailures.EngineOilPressureWarning, state);
            SetActive(_descFailures.TipperPositionFailure, state);
            SetActive(_descFailures.AirPressureWarning, state);
            SetActive(_descFailures.WaterOverheating, state);
            _Caution = false;
            SetActive(_descFailures.Caution, state);
        }
        #endregion


        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // Values that are not Breakdown objects are ignored; only the EngineFailure and
            // Overheating ids change a lamp, but any breakdown write re-evaluates the Caution
            // state.
            if (dataBusObject.Value is Breakdown breakdown)
            {
                bool isBrokenDown = breakdown.IsBrokenDown;
                if (breakdown.Id == Id.EngineFailure)
                {
                    _isEngineFailure = isBrokenDown;
                    SetActive(_descFailures.EngineFailure,isBrokenDown);
                }
                if (breakdown.Id == Id.Overheating)
                {
                    _isWaterOverheating = isBrokenDown;
                    SetActive(_descFailures.WaterOverheating, isBrokenDown);
                }
                if (IsAnyFailure())
                {
                    StartCoroutine("Caution");

                }
                else {

                    _Caution = false;

                }
            }
        }

        private bool TryRead(DataBusKey id) {

            // False when the key has not been written; otherwise the stored value, which must be a
            // boxed bool.
            return (databus.TryRead(id, out DataBusObject dataBusObject) && (bool)dataBusObject.Value);
        }

        private bool IsAnyFailure()
        {
            // Battery and oil pressure are read live from the bus and the rest from fields, so
            // lamps forced on by the lamp test do not count as failures.
            return _isTransmissionFailure || TryRead(DataBusKey.BatteryFailure) || _isEngineFailure || _isTransmissionOilFilterFailure || TryRead(DataBusKey.MotorOilPressure) || _isAirPressureWarning || _isWaterOverheating;
        }

        private IEnumerator Caution()
        {
            bool lastStatus = false;
            // Starts from off; the loop's first toggle turns the lamp on at once, and it then
            // flips every 0.3 s.
            SetActive(_descFailures.Caution, false);
            _Caution = true;
            while (_Caution)
            {
                lastStatus = !lastStatus;
                SetActive(_descFailures.Caution, lastStatus);
                yield return new WaitForSeconds(0.3f);
            }
            // Reached only after _Caution is cleared, leaving the lamp off.
            SetActive(_descFailures.Caution, false);
        }

        private void OnDestroy()
        {
            // Stops by name, matching the string-based starts used above.
            StopCoroutine("Caution");
        }
    }
}

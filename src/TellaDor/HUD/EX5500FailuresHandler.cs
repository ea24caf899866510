/*
 * Drives the engine warning lamps of an EX5500 panel from vehicle breakdown events and the
 * ignition key. OnVehicleBreakdown stores each failure's IsBrokenDown value in its own flag and,
 * when the key is on and no start-up animation is running, switches the matching red, amber or
 * white image at once. Turning the key away from -1 starts a two-second InitialAnimation that
 * forces every warning lamp on, then DisplayIndicators rebuilds the lamps from the stored flags.
 * Returning the key to -1 forces the lamps off. The engine-running flag decides whether the
 * transmission lamp is lit.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class EX5500FailuresHandler : GenericPanelHandler
    {
        /// <summary>
        /// Lamp images for this panel, read from the same GameObject. Every SetActive call in this
        /// class goes through it.
        /// </summary>
        HDES_EX5500_Failures _descFailures;

        bool _isEngineRunning = false;

        /// <summary>
        /// Each flag holds the last IsBrokenDown value received for one failure. It is kept even
        /// while lamps are hidden or animating, so DisplayIndicators can rebuild the panel later.
        /// </summary>
        bool _isCoolingLiquidFailure = false;
        bool _isCoolingLiquidMissingSignal = false;
        bool _LowMotorOilPreassure = false;
        bool _isOilTemperatureFailure = false;
        bool _isNoFuelFailure = false;
        bool _isEngineFailure = false;
        bool _isLowTransmissionOilTemperatureFailure = false;
        bool _isHighHydraulicOilTemperatureFailure = false;
        bool _isHighTracksTensionFailure = false;

        bool _Caution = false;

        bool _isInitialAnimation = false;

        IEnumerator cautionCoroutine;
        bool _cautionCoroutineRunning = false;

        /// <summary>
        /// -1 means the key is off; any other value counts as on. Lamps are only updated from
        /// breakdowns while it is not -1.
        /// </summary>
        int _keyState = -1;

        /// <summary>
        /// The descriptor is fetched before the base initialization runs, and Initialized is set
        /// only after both steps.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descFailures = GetComponent<HDES_EX5500_Failures>();

            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        #region Databus callbacks
        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        /// <summary>
        /// Acts on transitions of the key value. Going from -1 to any other value starts the lamp
        /// test. Going back to -1 cancels it and blanks the lamps. A change between two non-off
        /// values only refreshes the transmission lamp.
        /// </summary>
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;

                if (_keyState != -1)
                {
                    // Started by name so the StopCoroutine("InitialAnimation") call below can stop
                    // it; Unity only stops string-started coroutines by name.
                    StartCoroutine("InitialAnimation", 2f);
                }
            }
            else if (_keyState != -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState == -1)
                {
                    // Lamps are blanked first, then the coroutine is stopped and its flag cleared.
                    // This keeps a pending timer from redrawing the lamps after the key is off.
                    ForceDisplayIndicators(false);
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
                }
                else if (!_isInitialAnimation)
                {
                    // Skipped during the lamp test. Otherwise the lamp is lit when the engine is
                    // stopped or the low transmission oil temperature failure is set. For example,
                    // a running engine with no failure turns it off.
                    if (_descFailures.transmissionOilPressureLow != null)
                    {
                        SetActive(_descFailures.transmissionOilPressureLow, !_isEngineRunning || _isLowTransmissionOilTemperatureFailure);
                    }
                }
            }
        }
        #endregion

        #region Privates
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            ForceDisplayIndicators(false);
        }
        /// <summary>
        /// True for values of 0.05 or more. For example, 0.05 gives true and 0.049 gives false.
        /// </summary>
        bool DumpPosition(DataBusObject dataBusObject)
        {
            return (float)dataBusObject.Value >= 0.05f;
        }
        /// <summary>
        /// Same key-transition handling as OnIgnitionKey, taking the key value from the given bus
        /// object.
        /// </summary>
        void IndicatorsAnimation(DataBusObject dataBusObject)
        {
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
                    _isInitialAnimation = false;
                }
                else if (!_isInitialAnimation)
                {
                    if (_descFailures.transmissionOilPressureLow != null)
                    {
                        SetActive(_descFailures.transmissionOilPressureLow, !_isEngineRunning || _isLowTransmissionOilTemperatureFailure);
                    }
                }
            }
        }

        /// <summary>
        /// Lamp test: while _isInitialAnimation is true, breakdown updates only store their flags.
        /// When the wait ends, DisplayIndicators replaces the forced state with the real one.
        /// </summary>
        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);

            yield return new WaitForSeconds(seconds);

            _isInitialAnimation = false;
            DisplayIndicators(false);
        }

        /// <summary>
        /// Each gauge lamp pair shows red when its failure flag is set and white otherwise. The
        /// transmission lamp is not touched here; it changes only on key, engine or breakdown
        /// events.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descFailures.oilPressureRed, _LowMotorOilPreassure);
            SetActive(_descFailures.oilPressureWhite, !_LowMotorOilPreassure);

            SetActive(_descFailures.coolingLiquidOverheatingRed, _isCoolingLiquidFailure);
            // Coolant has three images: red for overheating, amber for a missing temperature
            // signal, and white only when neither is set. Red and amber can be lit together.
            SetActive(_descFailures.coolingLiquidOverheatingAmbar, _isCoolingLiquidMissingSignal);
            SetActive(_descFailures.coolingLiquidOverheatingWhite, !_isCoolingLiquidMissingSignal && !_isCoolingLiquidFailure);

            SetActive(_descFailures.hydraulicTempRed, _isHighHydraulicOilTemperatureFailure);
            SetActive(_descFailures.hydraulicTempWhite, !_isHighHydraulicOilTemperatureFailure);

            SetActive(_descFailures.oilTemperatureRed, _isOilTemperatureFailure);
            SetActive(_descFailures.oilTemperatureWhite, !_isOilTemperatureFailure);

            SetActive(_descFailures.fuelLevelRed, _isNoFuelFailure);
            SetActive(_descFailures.fuelLevelWhite, !_isNoFuelFailure);

            SetActive(_descFailures.engineOverHeat, _isEngineFailure);
            SetActive(_descFailures.crawlerTension, _isHighTracksTensionFailure);
            SetActive(_descFailures.hydraulicTempRed, _isHighHydraulicOilTemperatureFailure);
        }

        /// <summary>
        /// Every warning lamp takes the given state and every white or amber companion is switched
        /// off, so the test shows only warning colours. Null checks skip optional lamps;
        /// engineOverHeat is set without a check.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            if (_descFailures.coolingLiquidOverheatingRed != null)
            {
                SetActive(_descFailures.coolingLiquidOverheatingRed, state);
                SetActive(_descFailures.coolingLiquidOverheatingAmbar, false);
                SetActive(_descFailures.coolingLiquidOverheatingWhite, false);
            }

            if (_descFailures.oilPressureRed != null)
            {
                SetActive(_descFailures.oilPressureRed, state);
                SetActive(_descFailures.oilPressureWhite, false);
            }

            if (_descFailures.oilTemperatureRed != null)
            {
                SetActive(_descFailures.oilTemperatureRed, state);
                SetActive(_descFailures.oilTemperatureWhite, false);
            }

            if (_descFailures.fuelLevelRed != null)
            {
                SetActive(_descFailures.fuelLevelRed, state);
                SetActive(_descFailures.fuelLevelWhite, false);
            }

            SetActive(_descFailures.engineOverHeat, state);

            if (_descFailures.transmissionOilPressureLow != null)
            {
                SetActive(_descFailures.transmissionOilPressureLow, state);
            }

            // The caution flag is reset whenever the lamps are forced.
            _Caution = false;

            if (_descFailures.hydraulicTempRed != null)
            {
                SetActive(_descFailures.hydraulicTempRed, state);
                SetActive(_descFailures.hydraulicTempWhite, false);
            }

            if (_descFailures.crawlerTension != null)
            {
                SetActive(_descFailures.crawlerTension, state);
            }
        }

        void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        /// <summary>
        /// Values that are not a Breakdown are ignored. For a known Id the flag is always stored,
        /// but the images change only outside the lamp test and with the key on.
        /// </summary>
        void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown)
            {
                Breakdown failure = (Breakdown)dataBusObject.Value;
                bool state = failure.IsBrokenDown;

                if (failure.Id == Id.HighCoolingLiquidTemperature)
                {
                    _isCoolingLiquidFailure = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.coolingLiquidOverheatingRed, _isCoolingLiquidFailure);
                        SetActive(_descFailures.coolingLiquidOverheatingWhite, !_isCoolingLiquidFailure);
                    }
                }
                else if (failure.Id == Id.MissingCoolingLiquidTemperatureFeedback)
                {
                    _isCoolingLiquidMissingSignal = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.coolingLiquidOverheatingAmbar, _isCoolingLiquidMissingSignal);
                        SetActive(_descFailures.coolingLiquidOverheatingWhite, !_isCoolingLiquidMissingSignal);
                    }
                }
                else if (failure.Id == Id.LowMotorOilPreassure)
                {
                    _LowMotorOilPreassure = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.oilPressureRed, _LowMotorOilPreassure);
                        SetActive(_descFailures.oilPressureWhite, !_LowMotorOilPreassure);
                    }
                }
                else if (failure.Id == Id.HighMotorOilTemperature)
                {
                    _isOilTemperatureFailure = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.oilTemperatureRed, _isOilTemperatureFailure);
                        SetActive(_descFailures.oilTemperatureWhite, !_isOilTemperatureFailure);
                    }
                }
                else if (failure.Id == Id.NoFuel)
                {
                    _isNoFuelFailure = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.fuelLevelRed, _isNoFuelFailure);
                        SetActive(_descFailures.fuelLevelWhite, !_isNoFuelFailure);
                    }
                }

                // This second chain is separate from the first, so HighMotorOilTemperature updates
                // both the oil temperature pair above and the engine overheat lamp here.
                if (failure.Id == Id.HighMotorOilTemperature)
                {
                    _isEngineFailure = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.engineOverHeat, _isEngineFailure);
                    }
                }
                else if (failure.Id == Id.LowTransmissionOilTemperature)
                {
                    _isLowTransmissionOilTemperatureFailure = state;
                    // Gated on the engine running instead of the key state. When the engine is
                    // stopped, the flag is stored but the lamp keeps its current state.
                    if (!_isInitialAnimation && _isEngineRunning)
                    {
                        if (_descFailures.transmissionOilPressureLow != null)
                        {
                            SetActive(_descFailures.transmissionOilPressureLow, _isLowTransmissionOilTemperatureFailure);
                        }
                    }
                }
                else if (failure.Id == Id.HighHydraulicOilTemperature)
                {
                    _isHighHydraulicOilTemperatureFailure = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.hydraulicTempRed, _isHighHydraulicOilTemperatureFailure);
                        SetActive(_descFailures.hydraulicTempWhite, !_isHighHydraulicOilTemperatureFailure);
                    }
                }
                else if (failure.Id == Id.HighTracksTension)
                {
                    _isHighTracksTensionFailure = state;
                    if (!_isInitialAnimation && _keyState != -1)
                    {
                        SetActive(_descFailures.crawlerTension, _isHighTracksTensionFailure);
                    }
                }
            }
        }
        #endregion
    }
}

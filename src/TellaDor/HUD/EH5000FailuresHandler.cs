/*
 * Drives the failure warning lamps of a HUD panel from breakdown messages on the data bus.
 * OnVehicleBreakdown stores each breakdown kind in its own flag and, while the ignition key state
 * is not -1, swaps the matching red, amber or white images at once. Key-state changes in
 * OnIgnitionKey either start a two-second lamp test in InitialAnimation, which ends by redrawing
 * from the flags through DisplayIndicators, or blank every lamp when the key goes back to -1.
 * While IsAnyFailure is true, the Caution coroutine blinks the caution image until _Caution is
 * cleared.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class EH5000FailuresHandler : GenericPanelHandler
    {
        /// <summary>
        /// Component on the same GameObject that holds the image references; it is fetched before
        /// the base initialization runs.
        /// </summary>
        HDES_EH5000_Failures _descFailures;

        private bool _isEngineRunning;
        /// <summary>
        /// Set and cleared by the HighCoolingLiquidTemperature breakdown; together with the
        /// missing-signal flag it decides which of the red, amber or white coolant images shows.
        /// </summary>
        private bool _isCoolingLiquidFailure;
        /// <summary>
        /// Only this flag lights the amber coolant image. IsAnyFailure leaves it out, so on its own
        /// it never starts the caution blink.
        /// </summary>
        private bool _isCoolingLiquidMissingSignal;
        private bool _LowMotorOilPreassure;
        private bool _isOilTemperatureFailure;
        private bool _isNoFuelFailure;
        private bool _isEngineFailure;
        private bool _isLowTransmissionOilTemperatureFailure;
        private bool _isHighHydraulicOilTemperatureFailure;

        /// <summary>
        /// Does two jobs: it marks that a Caution loop is running, and it is that loop's condition.
        /// Clearing it from anywhere stops the blinking at the loop's next 0.3 s tick.
        /// </summary>
        private bool _Caution;
        private bool _isInitialAnimation;

        /// <summary>
        /// -1 is handled as the key-off state; it is also the start value, so the first non -1 key
        /// value counts as switching on.
        /// </summary>
        private int _keyState = -1;

        /// <summary>
        /// Caution enumerator rebuilt on every breakdown message; this is the instance
        /// OnVehicleBreakdown passes to StartCoroutine.
        /// </summary>
        private IEnumerator cautionCoroutine = null;
        private bool _cautionCoroutineRunning = false;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descFailures = GetComponent<HDES_EH5000_Failures>();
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
        
        //EngineRunning bus subscriped
        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            // Read by ApplyOnPanel to decide whether bus values may light images.
            _isEngineRunning = (bool) dataBusObject.Value;
        }
        
        //IgnitionKey bus subscriped
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Only a change away from -1 starts the lamp test. While the key is already on,
            // further key values are stored with no new animation.
            if (_keyState == -1)
            {
                _keyState = (int) dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2.0f);
            }
            else
            {
                if (_keyState != -1)
                {
                    _keyState = (int) dataBusObject.Value;
                    // Going back to -1 hides every lamp and stops a lamp test that is still
                    // running, so it cannot redraw the lamps after the key is off.
                    if (_keyState == -1)
                    {
                        ForceDisplayIndicators(false);
                        StopCoroutine("InitialAnimation");
                        _isInitialAnimation = false;
                    }
                }
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // Start with every lamp hidden until the first key-on runs the lamp test.
            ForceDisplayIndicators(false);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Images may show when the engine runs, or when the key state is 0 with the engine
            // stopped. For example, key 0 with the engine off passes; key 1 with the engine off
            // goes to the else branch and hides that key's images.
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                // Of the values routed here, only DumpPosition goes to the base sprite handling,
                // and only when a sprite list is registered for it.
                if (dataBusObject.Id == DataBusKey.DumpPosition)
                {
                    if (sprites.ContainsKey(dataBusObject.Id))
                    {
                        base.ApplyOnPanel(dataBusObject);
                    }
                }
                // StartCoroutine runs Caution up to its first yield, and Caution sets _Caution to
                // true there, so a second call in the same frame finds _Caution already set and
                // starts no second loop.
                if (IsAnyFailure() && !_Caution)
                    StartCoroutine("Caution");
                else if (!IsAnyFailure())
                    _Caution = false;

            }
            else
            {
                foreach (Image image in sprites[dataBusObject.Id])
                {
                    SetActive(image, false);
                }
            }
            
        }
        
        private bool DumpPosition(DataBusObject dataBusObject)
        {
            // The dump counts as raised from 0.05 upward. For example, 0.04 gives false and 0.05
            // gives true.
            return (float) dataBusObject.Value >= 0.05F;
        }
        
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            if (_keyState == -1)
            {
                _keyState = (int) dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2.0f);
            }
            else
            {
                if (_keyState != -1)
                {
                    _keyState = (int) dataBusObject.Value;
                    if (_keyState == -1)
                    {
                        ForceDisplayIndicators(false);
                        StopCoroutine("InitialAnimation");
                        _isInitialAnimation = false;
                    }
                }
            }
        }

        private IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            // Lamp test: every red lamp is on and the white and amber variants are off for the
            // given seconds.
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            // Passing false hides crawlerTension, warning and caution. The failure lamps are
            // redrawn from the stored flags.
            DisplayIndicators(false);
        }

        private void DisplayIndicators(bool state)
        {
            // Each lamp pair is driven by one flag and its inverse, so exactly one of red or white
            // shows. Coolant has three images: red on failure, amber on missing signal, white only
            // when neither is set.
            SetActive(_descFailures.coolingLiquidOverheatingRed, _isCoolingLiquidFailure);
            SetActive(_descFailures.coolingLiquidOverheatingAmbar, _isCoolingLiquidMissingSignal);
            SetActive(_descFailures.coolingLiquidOverheatingWhite, !_isCoolingLiquidMissingSignal && !_isCoolingLiquidFailure);
            SetActive(_descFailures.oilPressureRed, _LowMotorOilPreassure);
            SetActive(_descFailures.oilPressureWhite, !_LowMotorOilPreassure);
            SetActive(_descFailures.oilTemperatureRed, _isOilTemperatureFailure);
            SetActive(_descFailures.oilTemperatureWhite, !_isOilTemperatureFailure);
            SetActive(_descFailures.fuelLevelRed, _isNoFuelFailure);
            SetActive(_descFailures.fuelLevelWhite, !_isNoFuelFailure);
            SetActive(_descFailures.engineOverHeat, _isEngineFailure);
            SetActive(_descFailures.transmissionOilPressureLow, _isLowTransmissionOilTemperatureFailure);
            
            // Optional images are null-checked because not every panel descriptor assigns them.
            if (_descFailures.hydraulicOilTempHigh != null)
                SetActive(_descFailures.hydraulicOilTempHigh, _isHighHydraulicOilTemperatureFailure);

            if (_descFailures.crawlerTension != null)
                SetActive(_descFailures.crawlerTension, state);

            if (_descFailures.warning != null)
                SetActive(_descFailures.warning, state);

            if (_descFailures.hydraulicTempRed != null)
                SetActive(_descFailures.hydraulicTempRed, _isHighHydraulicOilTemperatureFailure);

            // When a failure is active, the method returns before the caution image is touched, so
            // the blinking coroutine alone controls that image.
            if (IsAnyFailure())
            {
                if (!_Caution)
                    StartCoroutine("Caution");
                return;
            }
            // No failure is left, so a running blink loop is told to end.
            _Caution = false;
            
            
            if (_descFailures.caution != null)
                SetActive(_descFailures.caution, state);
        }

        private void ForceDisplayIndicators(bool state)
        {
            // Each red image's null check also guards its white or amber partners. In the lamp
            // test the red image takes the given state and its partners go dark.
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
            if (_descFailures.warning != null)
            {
                SetActive(_descFailures.warning, state);
            }

            SetActive(_descFailures.engineOverHeat, state);
            SetActive(_descFailures.transmissionOilPressureLow, state);
            if (_descFailures.caution != null)
            {
                SetActive(_descFailures.caution, state);
            }

            // A running Caution loop sees the cleared flag on its next tick, leaves its loop and
            // hides the caution image, even after it was forced on here.
            _Caution = false;

            if (_descFailures.caution != null)
            {
                SetActive(_descFailures.caution, state);
            }

            if (_descFailures.hydraulicTempRed != null)
            {
                SetActive(_descFailures.hydraulicTempRed, state);
                SetActive(_descFailures.hydraulicTempWhite, false);
            }

            if (_descFailures.crawlerTension != null)
            {
                SetActive(_descFailures.crawlerTension, state);
            }

            if (_descFailures.hydraulicOilTempHigh != null)
                SetActive(_descFailures.hydraulicOilTempHigh, state);
        }
        
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
        }
        
        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // A fresh enumerator is built for every message, even when no caution is started. A
            // stored enumerator that already finished cannot be run again.
            cautionCoroutine = Caution();
            if (dataBusObject.Value is Breakdown)
            {
                // IsBrokenDown decides whether the breakdown named by Id has started (true) or
                // ended (false). Each block below handles one Id.
                bool isBrokenDown = ((Breakdown) dataBusObject.Value).IsBrokenDown;

                if (((Breakdown) dataBusObject.Value).Id == Id.HighCoolingLiquidTemperature)
                {
                    _isCoolingLiquidFailure = isBrokenDown;
                    // Flags are always updated, but images only change while the key is not -1.
                    // With the key off, the lamp test and DisplayIndicators draw the stored state
                    // later.
                    if (_keyState != -1)
                        SetActive(_descFailures.coolingLiquidOverheatingRed, _isCoolingLiquidFailure);

                }

                if (((Breakdown) dataBusObject.Value).Id == Id.MissingCoolingLiquidTemperatureFeedback)
                {
                    _isCoolingLiquidMissingSignal = isBrokenDown;
                    if (_keyState != -1)
                    {
                        SetActive(_descFailures.coolingLiquidOverheatingAmbar, _isCoolingLiquidMissingSignal);
                        SetActive(_descFailures.coolingLiquidOverheatingWhite,
                            !_isCoolingLiquidMissingSignal && !_isCoolingLiquidFailure);
                    }

                }

                if (((Breakdown) dataBusObject.Value).Id == Id.LowMotorOilPreassure)
                {
                    _LowMotorOilPreassure = isBrokenDown;
                    if (_keyState != -1)
                    {
                        SetActive(_descFailures.oilPressureRed, _LowMotorOilPreassure);
                        SetActive(_descFailures.oilPressureWhite, !_LowMotorOilPreassure);
                    }

                }

                if (((Breakdown) dataBusObject.Value).Id == Id.HighMotorOilTemperature)
                {
                    _isOilTemperatureFailure = isBrokenDown;
                    if (_keyState != -1)
                    {
                        SetActive(_descFailures.oilTemperatureRed, _isOilTemperatureFailure);
                        SetActive(_descFailures.oilTemperatureWhite, !_isOilTemperatureFailure);
                    }

                }

                if (((Breakdown) dataBusObject.Value).Id == Id.NoFuel)
                {
                    _isNoFuelFailure = isBrokenDown;
                    if (_keyState != -1)
                    {
                    SetActive(_descFailures.fuelLevelRed, _isNoFuelFailure);
                    SetActive(_descFailures.fuelLevelWhite, !_isNoFuelFailure);
                    }

                }

                if (((Breakdown) dataBusObject.Value).Id == Id.HighMotorOilTemperature)
                {
                    _isEngineFailure = isBrokenDown;
                    if (_keyState != -1)
                        SetActive(_descFailures.engineOverHeat, _isEngineFailure);

                }

                if (((Breakdown) dataBusObject.Value).Id == Id.LowTransmissionOilTemperature)
                {
                    _isLowTransmissionOilTemperatureFailure = isBrokenDown;
                    if (_keyState != -1)
                        SetActive(_descFailures.transmissionOilPressureLow, _isLowTransmissionOilTemperatureFailure);

                }

                // The hydraulic flag is stored only when the panel has that image. Without it,
                // this breakdown never counts toward IsAnyFailure.
                if (((Breakdown) dataBusObject.Value).Id == Id.HighHydraulicOilTemperature && _descFailures.hydraulicOilTempHigh != null)
                {
                    _isHighHydraulicOilTemperatureFailure = isBrokenDown;
                    if (_keyState != -1)
                        SetActive(_descFailures.hydraulicOilTempHigh, _isHighHydraulicOilTemperatureFailure);
                }
                
                // Unlike ApplyOnPanel, the blink is not started while the key is -1.
                if (IsAnyFailure() && !_Caution && _keyState != -1)
                    StartCoroutine(cautionCoroutine);
                else if (!IsAnyFailure())
                    _Caution = false;

            }
        }
        
        bool TryRead(DataBusKey id)
        {
            DataBusObject dataBusObject;

            return databus.TryRead(id, out dataBusObject) && (bool) dataBusObject.Value;
        }
        
        private bool IsAnyFailure()
        {
            // The amber missing-signal flag is left out, so a missing coolant signal alone shows
            // amber without blinking caution.
            return _isEngineFailure || _isCoolingLiquidFailure || _LowMotorOilPreassure || _isOilTemperatureFailure || _isNoFuelFailure || _isLowTransmissionOilTemperatureFailure || _isHighHydraulicOilTemperatureFailure;
        }
        
        IEnumerator Caution()
        {
            // Starts false and is flipped before the first draw, so the image begins on: on, off,
            // on… every 0.3 s.
            bool lastStatus = false;

            if (_descFailures.caution != null)
            {
                // Clears any earlier forced state so the blink starts from a known dark image.
                SetActive(_descFailures.caution, false);
            }
            _Caution = true;
            while(_Caution)
            {
                lastStatus = !lastStatus;
                if(_descFailures.caution != null)
                {
                    SetActive(_descFailures.caution, lastStatus);
                }
                yield return new WaitForSeconds(0.30f);
            }
            // Leaves the caution image dark once _Caution is cleared.
            SetActive(_descFailures.caution, false);
            
        }

        private void OnDestroy()
        {
            // Stops the blinking loop started by name so it does not keep running after the
            // handler is destroyed.
            StopCoroutine("Caution");
        }
    }
}

/*
 * Animates four gauge needles (cooling liquid temperature, oil pressure, oil temperature and
 * fuel), each with a never-ending coroutine that eases a pivot toward a value re-read every frame.
 * ForceDisplayIndicators switches between the lit and unlit needle images. With true, the lit
 * needles chase the _fake values and the fill rate; with false, they ease back to each needle's
 * minimum. Breakdown events change the _fake values and restart the affected needle. A dictionary
 * keeps one coroutine per pivot, and a list of every started coroutine lets all needles be stopped
 * at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityUI = UnityEngine.UI;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class EH5000NeedleHandler : MSPIndicatorsHandler
    {
        #region MembersAndProperties

        /// <summary>
        /// Holds the needles, their lit and unlit images and the indicator bars; fetched in
        /// InitializeComponent.
        /// </summary>
        private HDES_EH5000_Needles _descIndicators;

        /// <summary>
        /// Every needle coroutine started, so that StopNeedleCoroutines can stop them all at once.
        /// </summary>
        private List<IEnumerator> NeedleCoroutines = new List<IEnumerator>();

        /// <summary>
        /// The coroutine currently driving each pivot; starting a new one for the same pivot stops
        /// the old one, so two coroutines never fight over one needle.
        /// </summary>
        private Dictionary<Transform, IEnumerator> _needleCoroutineByPivot = new Dictionary<Transform, IEnumerator>();

        /// <summary>
        /// Per-needle speed factors, drawn in Awake between 0.85 and 1 so that the needles move at
        /// slightly different rates.
        /// </summary>
        private float _coolLiqNeedleSpeed;

        private float _oilPressureNeedleSpeed;

        private float _oilTemperatureNeedleSpeed;

        private float _fuelNeedleSpeed;

        /// <summary>
        /// Base easing rate, multiplied by Time.deltaTime and the needle's speed factor to give the
        /// Lerp fraction for each frame.
        /// </summary>
        private float _needleVelocity = 1.5f;

        #endregion
        
        #region PublicMethods

        public override void Awake()
        {
            base.Awake();
            _coolLiqNeedleSpeed = UnityEngine.Random.Range(0.85f, 1f);
            _oilPressureNeedleSpeed = UnityEngine.Random.Range(0.85f, 1f);
            _oilTemperatureNeedleSpeed = UnityEngine.Random.Range(0.85f, 1f);
            _fuelNeedleSpeed = UnityEngine.Random.Range(0.85f, 1f);
        }

        /// <summary>
        /// After base initialization, parks both the lit and the unlit set of all four needles at
        /// their minimum rotation. It then calls ForceDisplayIndicators(false), which hides the lit
        /// set and starts the lit needles easing to their minimum.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descIndicators = GetComponent<HDES_EH5000_Needles>();

            base.InitializeComponent(screen, descriptor);

            SetRotation(_descIndicators.coolingLiqNeedleON.Pivot, _descIndicators.coolingLiqNeedleON.MinValueRotation);
            SetRotation(_descIndicators.oilPressureNeedleON.Pivot, _descIndicators.oilPressureNeedleON.MinValueRotation);
            SetRotation(_descIndicators.oilTempNeedleON.Pivot, _descIndicators.oilTempNeedleON.MinValueRotation);
            SetRotation(_descIndicators.fuelNeedleON.Pivot, _descIndicators.fuelNeedleON.MinValueRotation);

            SetRotation(_descIndicators.coolingLiqNeedleOFF.Pivot, _descIndicators.coolingLiqNeedleOFF.MinValueRotation);
            SetRotation(_descIndicators.oilPressureNeedleOFF.Pivot, _descIndicators.oilPressureNeedleOFF.MinValueRotation);
            SetRotation(_descIndicators.oilTempNeedleOFF.Pivot, _descIndicators.oilTempNeedleOFF.MinValueRotation);
            SetRotation(_descIndicators.fuelNeedleOFF.Pivot, _descIndicators.fuelNeedleOFF.MinValueRotation);

            ForceDisplayIndicators(false);
            Initialized = true;
        }

        /// <summary>
        /// Adds breakdown events to the base subscriptions; UnsubscribeToBus removes the same
        /// handler.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        /// <summary>
        /// The argument is inverted: true shows the unlit images and hides the lit ones.
        /// </summary>
        protected override void DisplayIndications(bool state)
        {
            SetActive(_descIndicators.coolingLiqNeedleImageON, !state);
            SetActive(_descIndicators.oilPressureNeedleImageON, !state);
            SetActive(_descIndicators.oilTempNeedleImageON, !state);
            SetActive(_descIndicators.fuelNeedleImageON, !state);

            SetActive(_descIndicators.coolingLiqNeedleImageOFF, state);
            SetActive(_descIndicators.oilPressureNeedleImageOFF, state);
            SetActive(_descIndicators.oilTempNeedleImageOFF, state);
            SetActive(_descIndicators.fuelNeedleImageOFF, state);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // Because DisplayIndications inverts its argument, true here shows the lit images.
            DisplayIndications(!state);

            if (state == true) //Move needles for ignition animation
            {
                // In both branches, every running needle coroutine is stopped before the new ones
                // start.
                StopNeedleCoroutines();
                // The lambdas are read on every frame, so a later change to a _fake field moves
                // the needle without a restart; fuel reads DataBusKey.FillRate through
                // NeedleValueFor.
                RegisterNeedle(_descIndicators.coolingLiqNeedleON, ()=> { return _fakeCoolingLiquidTemperature; }, _coolLiqNeedleSpeed);
                RegisterNeedle(_descIndicators.oilPressureNeedleON, ()=> { return _fakeOilPressure; }, _oilPressureNeedleSpeed);
                RegisterNeedle(_descIndicators.oilTempNeedleON, ()=> { return _fakeOilTempereature; }, _oilTemperatureNeedleSpeed);
                RegisterNeedle(_descIndicators.fuelNeedleON, ()=> NeedleValueFor(DataBusKey.FillRate), _fuelNeedleSpeed);
            }
            else //Move needles to zero degrees as the engine is shutdown
            {
                StopNeedleCoroutines();
                // Each target is the needle's own MinValue, so the lit needles ease down to rest.
                MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, ()=> _descIndicators.coolingLiqNeedleON.MinValue, _coolLiqNeedleSpeed);
                MoveNeedleToValue(_descIndicators.oilPressureNeedleON, ()=> _descIndicators.oilPressureNeedleON.MinValue, _oilPressureNeedleSpeed);
                MoveNeedleToValue(_descIndicators.oilTempNeedleON, ()=> _descIndicators.oilTempNeedleON.MinValue, _oilTemperatureNeedleSpeed);
                MoveNeedleToValue(_descIndicators.fuelNeedleON, ()=> _descIndicators.fuelNeedleON.MinValue, _fuelNeedleSpeed);
            }

            // The indicator bars follow state directly, without the inversion.
            foreach (UnityUI.Image b in _descIndicators.indicatorBars)
            {
                SetActive(b, state);
            }
        }

        private void NeedlesAnimation(DataBusObject dataBusObject)
        {
            if (_keyState == 0 && !_isEngineRunning) //Move needles for ignition animation
            {
                StopNeedleCoroutines();

                RegisterNeedle(_descIndicators.coolingLiqNeedleON, ()=> { return _fakeCoolingLiquidTemperature; }, _coolLiqNeedleSpeed);
                RegisterNeedle(_descIndicators.oilPressureNeedleON, ()=> { return _fakeOilPressure; }, _oilPressureNeedleSpeed);
                RegisterNeedle(_descIndicators.oilTempNeedleON, ()=> { return _fakeOilTempereature; }, _oilTemperatureNeedleSpeed);
                RegisterNeedle(_descIndicators.fuelNeedleON, ()=> NeedleValueFor(DataBusKey.FillRate), _fuelNeedleSpeed);
            }
            else if (_keyState == -1)//Move needles to zero degrees as the engine is shutdown
            {
                StopNeedleCoroutines();

                MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, ()=> _descIndicators.coolingLiqNeedleON.MinValue, _coolLiqNeedleSpeed);
                MoveNeedleToValue(_descIndicators.oilPressureNeedleON, ()=> _descIndicators.oilPressureNeedleON.MinValue, _oilPressureNeedleSpeed);
                MoveNeedleToValue(_descIndicators.oilTempNeedleON, ()=> _descIndicators.oilTempNeedleON.MinValue, _oilTemperatureNeedleSpeed);
                MoveNeedleToValue(_descIndicators.fuelNeedleON, ()=> _descIndicators.fuelNeedleON.MinValue, _fuelNeedleSpeed);
            }
            
        }

        /// <summary>
        /// Builds the easing coroutine and registers it per pivot, stopping any older coroutine on
        /// that pivot. It then adds it to the list and starts it. MoveNeedleToValue takes the same
        /// steps; only the default speed differs.
        /// </summary>
        private void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue, float needleSpeed = 1)
        {
            var iEnumerator = SmoothRotationToValue(needle, needleValue, needleSpeed);
            TrackNeedleCoroutine(needle, iEnumerator);
            NeedleCoroutines.Add(iEnumerator);
            StartCoroutine(iEnumerator);
        }

        private void MoveNeedleToValue(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue, float needleSpeed)
        {
            var iEnumerator = SmoothRotationToValue(needle, needleValue, needleSpeed);
            TrackNeedleCoroutine(needle, iEnumerator);
            NeedleCoroutines.Add(iEnumerator);
            StartCoroutine(iEnumerator);
        }

        private void TrackNeedleCoroutine(AbstractHComponentDescriptor.Needle needle, IEnumerator iEnumerator)
        {
            IEnumerator running;
            // TryGetValue covers the first start for a pivot, when no entry exists yet.
            if (_needleCoroutineByPivot.TryGetValue(needle.Pivot, out running))
            {
                StopCoroutine(running);
            }
            _needleCoroutineByPivot[needle.Pivot] = iEnumerator;
        }

        private void StopNeedleCoroutines()
        {
            foreach (var needleCoroutine in NeedleCoroutines)
            {
                StopCoroutine(needleCoroutine);
            }
        }

        /// <summary>
        /// Runs until stopped. After a 0.2 s delay it reads the pivot's angle, then each frame
        /// recomputes the target from needleValue, waits a frame and moves the pivot. Within 0.1 of
        /// the target it snaps there; otherwise it covers a fraction of 1.5 × deltaTime × speed of
        /// the remaining gap. At 60 fps with speed 0.9 that is about 2.25% per frame, an easing
        /// that slows as it closes in.
        /// </summary>
        protected IEnumerator SmoothRotationToValue(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue, float needleSpeed)
        {
            yield return new WaitForSeconds(0.2f);
            // The start angle is read from the pivot, so a replacement coroutine continues from
            // wherever the needle was left.
            float currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            float destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));

            while (true)
            {
                // Both the target and the current angle pass through KeepAngleInBounds, so their
                // difference is taken in one angle range.
                destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, needleValue)));
                yield return null;

                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime * needleSpeed));
                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }

        private void DrawFilledBar(DataBusObject dataBusObject, FilledBar bar)
        {
            if (_keyState != -1 && !_isInitialAnimation)
            {

                float value = (float)dataBusObject.Value;
                float minValue = bar.MinValue;
                float maxValue = bar.MaxValue;
                float percent = (value - minValue) / (maxValue - minValue);
                bar.BarMask.fillAmount = MathUtils.Scale(1 - percent, 0, 1, bar.MinRotationValue, bar.MaxRotationValue);
            }
        }

        /// <summary>
        /// Reacts only to Breakdown values, and only to the four ids below. A breakdown sets the
        /// matching _fake field to 1 (HighCoolingLiquidTemperature, HighMotorOilTemperature) or 0
        /// (MissingCoolingLiquidTemperatureFeedback, LowMotorOilPreassure). A repair sets it to 0.5
        /// plus a random 0 to 0.1. The needle is then eased toward that value whatever the ignition
        /// state.
        /// </summary>
        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
            {
                bool isBrokenDown = ((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).IsBrokenDown;
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.HighCoolingLiquidTemperature)
                {
                    if(isBrokenDown) _fakeCoolingLiquidTemperature = 1;
                    if(!isBrokenDown) _fakeCoolingLiquidTemperature = 0.5f + UnityEngine.Random.Range(0.0f, 0.1f);
                    // This replaces the running coroutine for the same needle.
                    MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, ()=> { return _fakeCoolingLiquidTemperature; }, _coolLiqNeedleSpeed);
                }
                // Shares _fakeCoolingLiquidTemperature with the id above, so whichever event
                // arrives last sets that needle.
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.MissingCoolingLiquidTemperatureFeedback)
                {
                    if (isBrokenDown) _fakeCoolingLiquidTemperature = 0;
                    if (!isBrokenDown) _fakeCoolingLiquidTemperature = 0.5f + UnityEngine.Random.Range(0.0f, 0.1f);
                    MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, ()=> { return _fakeCoolingLiquidTemperature; }, _coolLiqNeedleSpeed);
                }
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.LowMotorOilPreassure)
                {
                    if (isBrokenDown) _fakeOilPressure = 0;
                    if (!isBrokenDown) _fakeOilPressure = 0.5f + UnityEngine.Random.Range(0.0f, 0.1f);
                    MoveNeedleToValue(_descIndicators.oilPressureNeedleON, ()=> { return _fakeOilPressure; }, _oilPressureNeedleSpeed);
                }
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.HighMotorOilTemperature)
                {
                    if (isBrokenDown) _fakeOilTempereature = 1;
                    if (!isBrokenDown) _fakeOilTempereature = 0.5f + UnityEngine.Random.Range(0.0f, 0.1f);
                    MoveNeedleToValue(_descIndicators.oilTempNeedleON, ()=> { return _fakeOilTempereature; }, _oilTemperatureNeedleSpeed);
                }
            }
        }

        #endregion
    }
}

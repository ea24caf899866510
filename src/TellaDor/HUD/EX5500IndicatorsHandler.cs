/*
 * Draws the EX5500 gauge bars for oil pressure, hydraulic oil, coolant and oil temperature, plus
 * the fuel bar and a set of indicator images. Each gauge shows its configured value unless a
 * breakdown is active; a breakdown pins the gauge at 0 or 1. OnVehicleBreakdown redraws the
 * affected bar at once and stores a failure flag, and DisplayIndications later redraws every bar
 * from those flags. Fuel follows the FillRate bus value directly. DrawFilledBar draws nothing
 * while the key is off or the start-up animation runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO.Ports;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class EX5500IndicatorsHandler : MSPIndicatorsHandler
    {
        HDES_EX5500_Indicators _descIndicators;

        /// <summary>
        /// Each flag keeps the last IsBrokenDown value for one failure, so DisplayIndications can
        /// redraw a bar pinned by a failure.
        /// </summary>
        bool _isLowMotorOilPreassureFailure = false;
        bool _isHighHydraulicOilTemperatureFailure = false;
        bool _isMissingCoolingLiquidTemperatureFeedbackFailure = false;
        bool _isHighCoolingLiquidTemperatureFailure = false;
        bool _isHighMotorOilTemperatureFailure = false;

        /// <summary>
        /// ForceDisplayIndicators(false) runs after base initialization, so the bars start in their
        /// off state.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descIndicators = GetComponent<HDES_EX5500_Indicators>();

            base.InitializeComponent(screen, descriptor);

            ForceDisplayIndicators(false);

            Initialized = true;
        }

        #region DataBusCallbacks
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        #endregion

        #region Private
        /// <summary>
        /// High coolant temperature wins and gives 1. A missing feedback signal alone gives 0. With
        /// neither failure set, the configured coolant value is used. For example, both flags set
        /// gives 1.
        /// </summary>
        float coolLiqTemp()
        {
            float coolLiqTempVal;
            if (_isHighCoolingLiquidTemperatureFailure || _isMissingCoolingLiquidTemperatureFeedbackFailure)
            {
                coolLiqTempVal = _isHighCoolingLiquidTemperatureFailure ? 1 : 0;
            }
            else
            {
                coolLiqTempVal = _fakeCoolingLiquidTemperature;
            }

            return coolLiqTempVal;
        }

        enum filledBarMode
        {
            databus, 
            fakevalue, 
            none
        }

        /// <summary>
        /// Fuel is redrawn from the current FillRate bus value, defaulting to 0. The other four
        /// bars use their configured values, replaced by 0 or 1 when a failure flag is set.
        /// Indicator images take the opposite of state.
        /// </summary>
        protected override void DisplayIndications(bool state)
        {
            DrawFuelBar(new DataBusObject(DataBusKey.FillRate, GetValue<float>(DataBusKey.FillRate, 0)));
            DrawFilledBar(_descIndicators.oilPressureBar, null, _isLowMotorOilPreassureFailure ? 0f : _fakeOilPressure);
            DrawFilledBar(_descIndicators.oilHydrPressureBar, null, _isHighHydraulicOilTemperatureFailure ? 1f : _fakeOilHydraPressure);
            DrawFilledBar(_descIndicators.coolingLiqBar, null, coolLiqTemp());
            DrawFilledBar(_descIndicators.oilTemperatureBar, null, _isHighMotorOilTemperatureFailure ? 1 : _fakeOilTempereature);

            foreach (Image image in _descIndicators.indicatorComponents)
            {
                SetActive(image, !state);
            }
        }

        /// <summary>
        /// Sets each gauge mask fully open or fully closed and turns indicator images on or off.
        /// The fuel mask is set to 0 for either state.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            EnableFilledBar(_descIndicators.oilPressureBar, state);
            EnableFilledBar(_descIndicators.oilHydrPressureBar, state);
            EnableFilledBar(_descIndicators.coolingLiqBar, state);
            EnableFilledBar(_descIndicators.oilTemperatureBar, state);

            foreach (Image image in _descIndicators.indicatorComponents)
            {
                SetActive(image, state);
            }

            _descIndicators.fuelBarMask.fillAmount = 0;
        }

        /// <summary>
        /// Only the bus object gives databus, and only a fake value gives fakevalue. Neither or
        /// both gives none. A fake value of exactly -1 counts as absent; the bar argument is not
        /// used.
        /// </summary>
        filledBarMode getBarFillMode(FilledBar bar, DataBusObject dataBusObject = null, float fakeValue = -1)
        {
            filledBarMode mode = filledBarMode.none;

            if (dataBusObject == null && fakeValue != -1)
            {
                mode = filledBarMode.fakevalue;
            }
            else if (dataBusObject != null && fakeValue == -1)
            {
                mode = filledBarMode.databus;
            }

            return mode;
        }

        /// <summary>
        /// Any mode other than databus takes fakeValue. For example, MinValue 0, MaxValue 2 and a
        /// value of 0.5 give a result of 0.25, so 0.75 goes to MathUtils.Scale with the bar's
        /// rotation limits. MinValue is not subtracted from the value.
        /// </summary>
        void DrawFilledBar(FilledBar bar, DataBusObject dataBusObject = null, float fakeValue = -1)
        {
            filledBarMode mode = getBarFillMode(bar, dataBusObject, fakeValue);
            if (_keyState != -1 && !_isInitialAnimation)
            {
                float curValue = mode == filledBarMode.databus ? (float) dataBusObject.Value : fakeValue;
                float minValue = bar.MinValue;
                float maxValue = bar.MaxValue;
                float result = curValue / (maxValue - minValue);
                bar.BarMask.fillAmount = MathUtils.Scale(1f - result, 0, 1, bar.MinRotationValue, bar.MaxRotationValue);
            }
        }

        /// <summary>
        /// True gives fillAmount 0 and false gives 1, the same inverted mask convention DrawFuelBar
        /// uses.
        /// </summary>
        void EnableFilledBar(FilledBar bar, bool state)
        {
            if (state)
            {
                bar.BarMask.fillAmount = 0;
            }
            else
            {
                bar.BarMask.fillAmount = 1;
            }
        }

        /// <summary>
        /// The mask fill is the complement of the fill rate. For example, a fill rate of 0.3 sets
        /// fillAmount to 0.7.
        /// </summary>
        void DrawFuelBar(DataBusObject dataBusObject)
        {
            _descIndicators.fuelBarMask.fillAmount = 1 - (float)dataBusObject.Value;
        }

        /// <summary>
        /// The bar is redrawn before the flag is stored, and DrawFilledBar skips drawing while the
        /// key is off or animating. In that case the stored flag is what DisplayIndications uses
        /// later.
        /// </summary>
        void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown)
            {
                Breakdown failure = (Breakdown)dataBusObject.Value;
                bool state = failure.IsBrokenDown;

                if (failure.Id == Id.LowMotorOilPreassure)
                {
                    if (state) { DrawFilledBar(_descIndicators.oilPressureBar, null, 0);  }
                    if (!state) { DrawFilledBar(_descIndicators.oilPressureBar, null, _fakeOilPressure); }

                    _isLowMotorOilPreassureFailure = state;
                }
                else if (failure.Id == Id.HighHydraulicOilTemperature)
                {
                    if (state) { DrawFilledBar(_descIndicators.oilHydrPressureBar, null, 1); }
                    if (!state) { DrawFilledBar(_descIndicators.oilHydrPressureBar, null, _fakeOilHydraPressure); }

                    _isHighHydraulicOilTemperatureFailure = state;
                }
                else if (failure.Id == Id.MissingCoolingLiquidTemperatureFeedback)
                {
                    // Coolant responds to two failures. While high temperature is set, the bar
                    // stays at 1 whether the missing-feedback failure is raised or cleared.
                    if (state) { DrawFilledBar(_descIndicators.coolingLiqBar, null, _isHighCoolingLiquidTemperatureFailure ? 1 : 0); }
                    if (!state) { DrawFilledBar(_descIndicators.coolingLiqBar, null, _isHighCoolingLiquidTemperatureFailure ? 1 : _fakeCoolingLiquidTemperature); }

                    _isMissingCoolingLiquidTemperatureFeedbackFailure = state;
                }
                else if (failure.Id == Id.HighCoolingLiquidTemperature)
                {
                    if (state) { DrawFilledBar(_descIndicators.coolingLiqBar, null, 1); }
                    if (!state) { DrawFilledBar(_descIndicators.coolingLiqBar, null, _fakeCoolingLiquidTemperature); }

                    _isHighCoolingLiquidTemperatureFailure = state;
                }
                else if ( failure.Id == Id.HighMotorOilTemperature)
                {
                    if (state) { DrawFilledBar(_descIndicators.oilTemperatureBar, null, 1); }
                    if (!state) { DrawFilledBar(_descIndicators.oilTemperatureBar, null, _fakeOilTempereature); }

                    _isHighMotorOilTemperatureFailure = state;
                }
            }
        }
        #endregion
    }
}

/*
 * Moves the water temperature, oil pressure, oil temperature and fuel sliders of a HUD panel
 * toward target values, extending the base indicators handler. Breakdown messages set the shared
 * targets: an active breakdown sends a gauge to 0 or 1, and its end returns the gauge to 0.5 plus
 * up to 0.1. Every frame with the key not -1 and no lamp test running, Update eases each slider
 * toward its target at a speed picked at random in Awake. The fuel slider follows the FillRate bus
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;
using VehiclePhysics.UI;
using VehicleDynamics.Breakdown;
using Random = UnityEngine.Random;

namespace TellaDor.HUD
{
    public class EH5000IndicatorsHandler : MSPIndicatorsHandler
    {
        protected HDES_EH5000_Indicators _descIndicators;
        
        /// <summary>
        /// Per-gauge speed factors, each picked between 0.85 and 1, so the three needles do not
        /// move in lockstep.
        /// </summary>
        private float _waterSliderIncreasingRate;
        private float _oilPressureSliderIncreasingRate;
        private float _oilTemperatureSliderIncreasingRate;

        public override void Awake()
        {
            base.Awake();
            // Picked once per instance in Awake, so the speeds stay fixed for the life of the
            // component.
            _waterSliderIncreasingRate = Random.Range(0.85f, 1f);
            _oilPressureSliderIncreasingRate = Random.Range(0.85f, 1f);
            _oilTemperatureSliderIncreasingRate = Random.Range(0.85f, 1f);
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descIndicators = GetComponent<HDES_EH5000_Indicators>();
            
            base.InitializeComponent(screen, descriptor);
            ForceDisplayIndicators(false);
        }

        public void Update()
        {
            // Needles stay still with the key off (-1) or during the base lamp test. Once the test
            // ends they ease from where it left them.
            if (_keyState != -1 && !_isInitialAnimation)
            {
                    // Lerp with t = deltaTime × rate moves the slider a fraction of the remaining
                    // gap each frame. For example, at 0.02 s and rate 0.9, t is 0.018, so a slider
                    // at 0 with target 1 moves to 0.018 that frame.
                    _descIndicators.waterTemperatureSlider.value = Mathf.Lerp(_descIndicators.waterTemperatureSlider.value, _fakeCoolingLiquidTemperature, Time.deltaTime * _waterSliderIncreasingRate);
                    _descIndicators.oilPressureSlider.value = Mathf.Lerp(_descIndicators.oilPressureSlider.value, _fakeOilPressure, Time.deltaTime * _oilPressureSliderIncreasingRate);
                    _descIndicators.oilTemperatureSlider.value = Mathf.Lerp(_descIndicators.oilTemperatureSlider.value, _fakeOilTempereature, Time.deltaTime * _oilTemperatureSliderIncreasingRate);
                // Fuel is polled every frame as well as on bus changes, so it keeps moving toward
                // FillRate even when the value stays the same. A missing FillRate entry reads as
                // 0.
                UpdateFuelSlider(new DataBusObject(DataBusKey.FillRate, GetValue(DataBusKey.FillRate, 0.0f)));
            }
        }
        
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FillRate, UpdateFuelSlider);
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }
        
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, UpdateFuelSlider);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void DisplayIndications(bool state)
        {
            
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // Bar images and each slider's own image are shown or hidden together.
            EnableSliderComponents(_descIndicators.waterTempBar, _descIndicators.waterTemperatureSlider, state);
            EnableSliderComponents(_descIndicators.oilPressureBar, _descIndicators.oilPressureSlider, state);
            EnableSliderComponents(_descIndicators.oilTemperatureBar, _descIndicators.oilTemperatureSlider, state);
            EnableSliderComponents(_descIndicators.fuelLevelBar, _descIndicators.fuelLevelSlider, state);
        }

        private void EnableSliderComponents(Image[] components, SetableSlider slider, bool state)
        {
            for (int i = 0; i < components.Length; i++)
            {
                SetActive(components[i], state);
            }
            // The slider is treated as a Selectable so its image can be toggled with the bar
            // images.
            SetActive(((Selectable)slider).image, state);
        }
        
        protected void UpdateFuelSlider(DataBusObject dataBusObject)
        {
            if (_keyState != -1 && !_isInitialAnimation)
            {
                float fuel = (float)dataBusObject.Value;
                // Same easing as in Update, with a rate of 1: each call moves the slider deltaTime
                // of the way toward the fuel value.
                _descIndicators.fuelLevelSlider.value = Mathf.Lerp(_descIndicators.fuelLevelSlider.value, fuel, Time.deltaTime);
            }
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown)
            {
                bool isBrokenDown = ((Breakdown) dataBusObject.Value).IsBrokenDown;
                
                

                // HighCoolingLiquidTemperature and MissingCoolingLiquidTemperatureFeedback both
                // write the same coolant target. The message that arrives last decides where the
                // needle goes.
                if (((Breakdown) dataBusObject.Value).Id == Id.HighCoolingLiquidTemperature)
                {
                    if(isBrokenDown)
                    {
                        // An active overheat pins the coolant target at the top of the 0–1 range.
                        _fakeCoolingLiquidTemperature = 1;
                    }
                    if(!isBrokenDown)
                    {
                        // On recovery the needle settles between 0.5 and 0.6; a new random offset
                        // is drawn on each recovery.
                        _fakeCoolingLiquidTemperature = 0.5f + Random.Range(0f, 0.1f);
                    }

                }
                if (((Breakdown) dataBusObject.Value).Id == Id.MissingCoolingLiquidTemperatureFeedback)
                {
                    if(isBrokenDown)
                    {
                        // A missing sensor signal drops the coolant needle to 0.
                        _fakeCoolingLiquidTemperature = 0f;
                    }
                    if(!isBrokenDown)
                    {
                        _fakeCoolingLiquidTemperature = 0.5f + Random.Range(0f, 0.1f);
                    }

                }
                if (((Breakdown) dataBusObject.Value).Id == Id.LowMotorOilPreassure)
                {
                    if(isBrokenDown)
                    {
                        // Low oil pressure drops the pressure target to 0. On recovery it goes
                        // back between 0.5 and 0.6.
                        _fakeOilPressure = 0f;
                    }

                    if (!isBrokenDown)
                    {
                        _fakeOilPressure = 0.5f + Random.Range(0f, 0.1f);
                    }

                }
                if (((Breakdown) dataBusObject.Value).Id == Id.HighMotorOilTemperature)
                {
                    if(isBrokenDown)
                    {
                        // High oil temperature pins the oil temperature target at 1.
                        _fakeOilTempereature = 1;
                    }

                    if (!isBrokenDown)
                    {
                        _fakeOilTempereature = 0.5f + Random.Range(0f, 0.1f);
                    }

                }

            }
        }
    }
}

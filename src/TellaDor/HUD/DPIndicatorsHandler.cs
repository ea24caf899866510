/*
 * Draws the dumper's gauge bars: fuel and retarder come from bus values, while the water,
 * converter oil, hydraulic oil and retarder oil temperature bars use fixed readings.
 * DisplayIndications redraws every bar, and ForceDisplayIndicators switches all segments and the
 * retarder icon on or off together. Breakdown writes move the water temperature reading between 75
 * and 150 as an overheating breakdown starts or ends.
 */
using UnityEngine;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    /// <summary>
    /// Se encarga de manejar los indicadores del Panel de Instrumentos del Dumper
    /// </summary>
    public class DPIndicatorsHandler : MSPIndicatorsHandler
    {
        /// <summary>
        /// Water temperature shown in place of a measured value: 75 normally, 150 while the
        /// Overheating breakdown is active.
        /// </summary>
        private float fakeWaterTemperature = 75;
        /// <summary>
        /// Fetched from the same GameObject in InitializeComponent, replacing any value assigned in
        /// the inspector.
        /// </summary>
        public HDES_DP_Indicators _descIndicators;

        /// <summary>
        /// All bars and the retarder icon start hidden once base initialization has run.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descIndicators = GetComponent<HDES_DP_Indicators>();
            base.InitializeComponent(screen, descriptor);

            ForceDisplayIndicators(false);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.SubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarderBar);
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.UnsubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarderBar);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void DisplayIndications(bool state)
        {
            // Current fuel fill rate from the bus, 0 if absent, wrapped in a bus object so the
            // same handler as live updates draws it.
            DrawFuelBar(new DataBusObject(DataBusKey.FillRate, GetValue<float>(DataBusKey.FillRate, 0f)));
            DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            // Converter and hydraulic oil bars always show a fixed 75, and the retarder oil bar
            // below does too.
            DrawConverterOilTemperatureBarFakeValues(75f);
            DrawHydraulicOilTemperatureBarFakeValues(75f);
            // Retarder value is read as an int, matching the int cast in DrawRetarderBar.
            DrawRetarderBar(new DataBusObject(DataBusKey.Retarder, GetValue<int>(DataBusKey.Retarder, 0)));
            DrawRetarderTemperatureBarFakeValues(75);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            EnableBar(_descIndicators.FuelBar.BarComponents, state);
            EnableBar(_descIndicators.WaterTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.ConverterOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.HydraulicOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.Retarder.BarComponents, state);
            EnableBar(_descIndicators.RetarderOilTemperature.BarComponents, state);
            SetActive(_descIndicators.RetarderIcon, state);
        }

        private void DrawFuelBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.FuelBar);
        }

        private void DrawWaterTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.HydraulicOilTemperatureBar);
        }

        private void DrawRetarderBar(DataBusObject dataBusObject)
        {
            // Ignored while the key state is -1 or the lamp test runs, so the test pattern is not
            // overwritten.
            if (_keyState != -1 && !_isInitialAnimation)
            {
                // Value must be a boxed int or the cast throws.
                int value = (int)dataBusObject.Value;
                float min = _descIndicators.Retarder.MinValue;
                float max = _descIndicators.Retarder.MaxValue;
                for (int i = 0; i < _descIndicators.Retarder.BarComponents.Length; i++)
                {
                    // Segment i is lit when value - 1 reaches min + i * (max - min) / n. With min
                    // 0, max 10 and 5 segments the step is 2, so value 5 gives 4 and lights
                    // segments 0, 1 and 2.
                    SetActive(_descIndicators.Retarder.BarComponents[i], value - 1 >= (max - min) / _descIndicators.Retarder.BarComponents.Length * i + min);
                    // The icon is lit once value reaches one step above min, which is 2 in the
                    // same example; it is set to the same result on every iteration.
                    SetActive(_descIndicators.RetarderIcon, value >= (max - min) / _descIndicators.Retarder.BarComponents.Length + min);
                }
            }
        }

        private void DrawRetarderTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.RetarderOilTemperature);
        }

        private void DrawWaterTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.HydraulicOilTemperatureBar);
        }

        private void DrawRetarderTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.RetarderOilTemperature);
        }

        void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown breakdown)
            {
                bool isBrokenDown = breakdown.IsBrokenDown;

                // Only Overheating changes the reading; any other breakdown write just redraws the
                // water bar with the current value.
                if (breakdown.Id == Id.Overheating)
                {
                    if (isBrokenDown)
                    {
                        fakeWaterTemperature = 150;
                    }

                    if (!isBrokenDown)
                    {
                        fakeWaterTemperature = 75;
                    }
                }               

                DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);  
            }
        }
    }
}

/*
 * Draws four bar gauges through the base MSPIndicatorsHandler helpers. The fuel bar follows the
 * FillRate bus value. The water, converter-oil and hydraulic-oil temperature bars are drawn from
 * fixed numbers through DrawBarFakeValues, and only the water value changes: it becomes 150 while
 * an Overheating breakdown is active and 75 otherwise. The bars are hidden when the component
 * initialises.
 */
namespace TellaDor.HUD
{
	public class LPIndicatorsHandler : MSPIndicatorsHandler
	{
        /// <summary>
        /// The value passed to the water bar: 75 normally, 150 during an Overheating breakdown.
        /// </summary>
        float fakeWaterTemperature = 75f;
        protected HDES_LP_Indicators _descIndicators;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
            _descIndicators = GetComponent<HDES_LP_Indicators>();

            base.InitializeComponent(screen, descriptor);
            
            ForceDisplayIndicators(false);

            Initialized = true;
        }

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

        protected override void DisplayIndications(bool state)
        {
            // The state argument is not used. Fuel is redrawn from the current bus value, with 0f
            // as the second GetValue argument.
            DrawFuelBar(new DataBusObject(DataBusKey.FillRate, GetValue<float>(DataBusKey.FillRate, 0f)));
            DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            // Converter-oil and hydraulic-oil bars always show 75.
            DrawConverterOilTemperatureBarFakeValues(75f);
            DrawHydraulicOilTemperatureBarFakeValues(75f);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            EnableBar(_descIndicators.FuelBar.BarComponents, state);
            EnableBar(_descIndicators.WaterTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.ConverterOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.HydraulicOilTemperatureBar.BarComponents, state);
        }

        void DrawFuelBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.FuelBar);
        }

        void DrawWaterTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.WaterTemperatureBar);
        }

        void DrawConverterOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.ConverterOilTemperatureBar);
        }

        void DrawHydraulicOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.HydraulicOilTemperatureBar);
        }

        void DrawWaterTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.WaterTemperatureBar);
        }

        void DrawConverterOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.ConverterOilTemperatureBar);
        }

        void DrawHydraulicOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.HydraulicOilTemperatureBar);
        }

        void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
            {
                bool active = ((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).IsBrokenDown;
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.Overheating)
                {
                    // Active sets 150 and inactive sets 75, so clearing the breakdown restores the
                    // default.
                    if (active)
                    {
                        fakeWaterTemperature = 150;
                    }

                    if (!active)
                    {
                        fakeWaterTemperature = 75;
                    }
                }
                // Runs for every Breakdown write of any Id. Writes with other Ids redraw the water
                // bar with its unchanged value.
                DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            }
        }
    }
}

/*
 * Copies the fuel tank component's current readings onto the data bus each time Write is called,
 * one key per reading. The bus and component it uses come from the ComponentWriter base, and
 * Dispose has nothing to release.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class FuelTankWriter : ComponentWriter<IFuelTank, FuelTankWriter>, IBusWriter
    {      
        public void Write()
        {
            bus.Write(DataBusKey.FillRate, component.FillRate);
            bus.Write(DataBusKey.SufficientMeanSpeed, component.SufficientMeanSpeed);
            bus.Write(DataBusKey.SufficientSpeed, component.SufficientSpeed);
            // Consumption goes out in three units under separate keys: the plain value here,
            // litres per hour on the next line, and kilometres per litre at the end.
            bus.Write(DataBusKey.FuelConsumption, component.Consumption);
            bus.Write(DataBusKey.FuelConsumptionLiterHour, component.ConsumptionInLitersPerHour);
            bus.Write(DataBusKey.AverageFuelConsumption, component.MeanConsumption);
            bus.Write(DataBusKey.AverageFuelConsumptionInLitersPerHour, component.MeanConsumptionLitersPerHour);
            bus.Write(DataBusKey.Range, component.Range);
            bus.Write(DataBusKey.Emissions, component.EmissionsInGramsPerKm);
            bus.Write(DataBusKey.MeanEmissions, component.MeanEmissionsInGramsPerKm);
            bus.Write(DataBusKey.AccumulateEmissions, component.AccumulateEmissionsCo2InKg);
            // Autonomy receives the same Range value already written to the Range key.
            bus.Write(DataBusKey.Autonomy, component.Range);
            bus.Write(DataBusKey.FuelRate, component.FuelRate);
            bus.Write(DataBusKey.AccumulatedConsumption, component.AccumulatedConsumption);
            bus.Write(DataBusKey.AverageFuelConsumptionInKmPerLiter, component.MeanConsumptionInKmPerLiter);
            bus.Write(DataBusKey.FuelConsumptionInKmPerLiter, component.ConsumptionInKmPerLiter);
        }

        public void Dispose()
        {

        }
    }
}

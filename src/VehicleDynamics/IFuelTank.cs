/*
 * Reports fuel use in several forms: current and mean consumption as raw values, km per litre and
 * litres per hour, plus a delta and an accumulated total. It also gives CO2 emissions as raw
 * values, accumulated kilograms and grams per km, and the capacity, quantity, fill rate and range.
 * Level checks run from full to reserve, OnReserve is an event, and the tank can be set full,
 * empty or to a given rate.
 */
namespace VehicleDynamics
{
    public interface IFuelTank
    {
        float FuelRate { get; }
        bool SufficientSpeed { get; }
        bool SufficientMeanSpeed { get; }
        float Consumption { get; }
        float ConsumptionInKmPerLiter { get; }
        float ConsumptionInLitersPerHour { get; }
        float MeanConsumption { get; }
        float MeanConsumptionLitersPerHour { get; }
        float MeanConsumptionInKmPerLiter { get; }
        float DeltaConsumption { get; }
        float AccumulatedConsumption { get; }
        float EmissionsCo2 { get; }
        float AccumulateEmissionsCo2InKg { get; }
        float EmissionsInGramsPerKm { get; }
        float MeanEmissionsInGramsPerKm { get; }
        float Capacity { get; }
        float Quantity { get; }
        float FillRate { get; }
        float Range { get; }

        bool IsFull();
        bool IsEmpty();
        bool IsFine();
        bool IsMedium();
        bool IsReserve();
        event System.Action OnReserve;

        void SetFull();
        void SetEmpty();
        void SetFillRate(float rate);
    }
}

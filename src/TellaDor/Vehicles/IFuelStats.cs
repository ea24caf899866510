/*
 * Declares read-only fuel figures: liters, capacity, mass, ratio, and current and average
 * consumption per 100 km.
 */
namespace TellaDor.Vehicles
{
    public interface IFuelStats
    {
        float Liters { get; }
        float LitersMax { get; }
        float Kg { get; }
        float Ratio { get; }
        float LitersPer100Km { get; }
        float LitersPer100KmAvg { get; }
    }
}

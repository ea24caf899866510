/*
 * Declares read-only cargo figures: current and maximum kilograms, a ratio, and empty, full,
 * filling and dumping flags.
 */
namespace TellaDor.Vehicles
{
    public interface ICargoStats
    {
        float Kg { get; }
        float KgMax { get; }
        bool IsEmpty { get; }
        bool IsFull { get; }
        bool IsFilling { get; }
        bool IsDumping { get; }
        float Ratio { get; }
    }
}

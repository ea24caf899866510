/*
 * Exposes a single inching pedal value that can be read and written.
 */
namespace VehicleDynamics
{
    public interface IInchingPedal
    {
        float InchingPedalValue { get; set; }
    }
}

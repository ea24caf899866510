/*
 * Exposes one read-write clutch value in normalised form.
 */
namespace VehicleDynamics
{
    public interface IClutch
    {
        float NormalizedClutch { get; set; }
    }
}

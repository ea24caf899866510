namespace VehicleDynamics
{
    /// <summary>
    /// The rear brake of a two-wheel vehicle.
    /// </summary>
    public interface IRearBrakes : IBrakes
    {
    }
}

namespace VehicleDynamics
{
    /// <summary>
    /// The front brake of a two-wheel vehicle.
    /// </summary>
    public interface IFrontBrakes : IBrakes
    {
    }
}

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The input of a construction machine, registered as an interior component of the machine's
    /// vehicle.
    /// </summary>
    public interface IMachineryInput
    {
    }
}

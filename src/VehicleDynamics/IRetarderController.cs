namespace VehicleDynamics
{
    /// <summary>
    /// Read-only integer level of the retarder.
    /// </summary>
    public interface IRetarderController
    {
        /// <summary>
        /// Current retarder level
        /// </summary>
        int RealRetarderLevel { get; }
    }
}

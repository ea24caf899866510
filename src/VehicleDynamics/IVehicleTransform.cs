using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Minimal abstraction to the vehicle position information
    /// </summary>
    public interface IVehicleTransform : IComponent
    {
        /// <summary>
        /// Absolute world position
        /// </summary>
        Vector3 Position { get; }

        /// <summary>
        /// The nose of the vehicle
        /// </summary>
        Vector3 Forward { get; }

        /// <summary>
        /// The Top of the vehicle
        /// </summary>
        Vector3 Up { get; }

        /// <summary>
        /// The absolute world rotation
        /// </summary>
        Quaternion Rotation { get; }

        /// <summary>
        /// The main unity tranform of the vehicle
        /// </summary>
        Transform Transform { get; }

        /// <summary>
        /// Converts a local vector to an absolute one.
        /// </summary>
        /// <param name="local"></param>
        Vector3 LocalToWorld(Vector3 local);
    }
}

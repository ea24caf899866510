/*
 * Vehicle dimensions: a size vector, width, length and height, local center, front and back
 * points, bounds, and helpers that return the center and world-space corners.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IVehicleSizeQuery
    {
        Vector3 Size { get; }
        Vector3 LocalCenter { get; }
        Vector3 LocalFrontPosition { get; }
        Vector3 LocalBackPosition { get; }
        float Width { get; }
        float Length { get; }
        float Height { get; }

        Bounds Bounds { get; }

        /// <returns>Center of the vehicle</returns>
        Vector3 GetCenter();

        /// <returns>World position of the vehicle corners</returns>
        Vector3[] GetWorldCorners();
    }
}

/*
 * Takes a scalar input and reports a raw scalar force and a resulting force vector.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IManeuver
    {
        float Input { get; }
        float RawForce { get; }
        Vector3 ResultForce { get; }

        void SetInput(float input);
    }
}

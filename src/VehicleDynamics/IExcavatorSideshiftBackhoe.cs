/*
 * Sets a sideshift input and reads the sideshift position, local rotation, local and world
 * positions, and whether it is working.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavatorSideshiftBackhoe
    {
        Quaternion SideshiftLocalRotation { get; }
        float SideshiftPosition { get; }
        bool IsSideshiftWorking();
        Vector3 SideshiftLocalPosition { get; }
        Vector3 SideshiftWorldPosition { get; }
        void SetSideshiftInput(float input);
    }
}

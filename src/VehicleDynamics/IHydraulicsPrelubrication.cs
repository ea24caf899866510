/*
 * Read-only flag that tells whether hydraulic prelubrication is in progress.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IHydraulicsPrelubrication
    {
        bool IsPrelubricating { get; }
    }
}

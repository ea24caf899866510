/*
 * Settings asset of per-machine excavator feature flags and the ignition lock behaviour;
 * HydraulicRPMControl reads hasPowerModes from it once, in its constructor.
 */
using UnityEngine;

namespace VehicleDynamics
{

    public class ExcavatorSettings : ScriptableObject
    {
        public bool isAguilonModeAlwaysActive = false;
        public bool hasPowerModes = false;
        public bool hasPriorityModes = false;
        public IgnitionLockType ignitionLockType = IgnitionLockType.LockHydraulics;

        public enum IgnitionLockType
        {
            NoIgnition,
            LockHydraulics
        }
    }
}

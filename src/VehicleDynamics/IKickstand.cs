/*
 * Reports whether the kickstand is mounted and sets that with one boolean.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IKickstand
    {
        bool IsMounted { get; }
        void Mount(bool isMounted);
    }
}

/*
 * Drives a dump body from a float input, reports its position and Unity rotation, and has
 * read-write flags for floating, fixed, going up and going down.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IDumper
    {
        Quaternion DumpLocalRotation { get; }
        float DumpPosition { get; }
        void SetDumpInput(float input);
        bool FloatingDump { get; set; }
        bool FixedDump { get; set; }

        bool IsDumpGoingUp { get; set; }
        bool IsDumpGoingDown { get; set; }
    }
}

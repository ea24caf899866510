/*
 * Holds a dump pivot transform and a telescopic cylinder rig.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class DumperDescriptor : MachineryDescriptor
{
    [NotNull] public Transform dumpAxis;

    public TelescopicCylinder telescopicCylinder;
}

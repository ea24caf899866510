/*
 * Holds blade lift and tilt pivots; validation scans the lift and tilt cylinders for null fields.
 */
using UnityEngine;

public class MachineryBladeDescriptor : MachineryDescriptor
{
    [NotNull] public Transform liftAngle;
    [NotNull] public Transform tiltAngle;

    public Cylinder liftCylinder;
    public Cylinder tiltCylinder;

    protected override object[] GetObjectsToCheck()
    {
        return new object[] { liftCylinder, tiltCylinder };
    }
}

/*
 * Holds ripper lift and tilt pivots; validation scans the lift and tilt cylinders for null fields.
 */
using UnityEngine;

public class RipperDescriptor : MachineryDescriptor
{
    [NotNull]
    public Transform liftAngle;

    [NotNull]
    public Transform tiltAngle;

    public Cylinder liftCylinder;

    public Cylinder tiltCylinder;

    protected override object[] GetObjectsToCheck()
    {
        return new object[] { liftCylinder, tiltCylinder };
    }
}

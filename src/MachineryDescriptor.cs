/*
 * Base for machinery descriptors, with nested serializable rigs for cylinders, bellcranks and
 * telescopic cylinders made of pistons. ValidateDescriptor asks the subclass for objects to scan
 * through GetObjectsToCheck. It fails at the first object with null fields, adding a titled
 * message, and only then runs the base descriptor check. The default list is empty, so only the
 * base check applies unless a subclass overrides it.
 */
#pragma warning disable 649 // 649 is never assigned
using System;
using UnityEngine;

public abstract class MachineryDescriptor : BaseVehicleDescriptor
{
    [Serializable]
    public class Cylinder
    {
        [NotNull]
        public Transform axis;
        
        [NotNull]
        public Transform piston;
        
        [NotNull]
        public Transform link;

    }

    [Serializable]
    public class Bellcrank
    {
        [NotNull]
        public Transform axis;

        [NotNull]
        public Transform front;

        [NotNull]
        public Transform bucketAxis;

        [NotNull]
        public Transform bucketLink;

        [NotNull]
        public float bellcrankLength;

        [NotNull]
        public float bellcrankBucketLength;

        [NotNull]
        public bool inverted;

    }

    [Serializable]
    public class Piston
    {
        public Transform t;
        public float length;
        public bool canShift = true;
    }

    [Serializable]
    public class TelescopicCylinder
    {
        public Transform axis;

        public Piston[] pistons;

        public Transform link;
    }

    public override bool ValidateDescriptor()
    {
        object[] objectsToCheck = GetObjectsToCheck();
        
        ValidateMsg = string.Empty;
        string ObjectsToCheckMsg = string.Empty;
        foreach(var objectToCheck in objectsToCheck)
        {
            if (ValidationUtils.AreThereNullFields(objectToCheck, out ObjectsToCheckMsg))
            {
                ValidateMsg += Title();
                ValidateMsg += ObjectsToCheckMsg;
                return false;
            }
        }

        return base.ValidateDescriptor();
    }

    /// <summary>
    /// Subclasses return their nested rigs here; an empty array leaves the validation loop with
    /// nothing to do.
    /// </summary>
    protected virtual object[] GetObjectsToCheck()
    {
        return new object[] { };
    }
}

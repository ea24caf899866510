/*
 * Machinery descriptor for a wheel loader: axis transforms plus cylinder and bellcrank data,
 * validated for null fields and rechecked from OnValidate.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public class WheelLoaderDescriptor : MachineryDescriptor
{
    [NotNull] public Transform steeringAxis;
    [NotNull] public Transform boomAxis;
    [NotNull] public Transform bucketAxis;
    public Cylinder boomCylinder;
    public Cylinder bucketCylinder;
    public Bellcrank bellcrank;

    public bool hasSteeringCylinders;
    public Cylinder rightSteeringCylinder;
    public Cylinder leftSteeringCylinder;

    public override bool ValidateDescriptor()
    {
        // Only the boom and bucket cylinders and the bellcrank are checked. The steering cylinders
        // are not, whatever hasSteeringCylinders says.
        System.Object[] objToValidate = { boomCylinder, bucketCylinder, bellcrank };
        ValidateMsg = string.Empty;

        string auxMsg = string.Empty;
        foreach (var item in objToValidate)
        {
            // The first object with a null field stops the loop, and the message becomes Title()
            // followed by the detail in auxMsg.
            if (ValidationUtils.AreThereNullFields(item, out auxMsg))
            {
                ValidateMsg += Title();
                ValidateMsg += auxMsg;
                return false;
            }
        }
        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("Wheel Loader Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}

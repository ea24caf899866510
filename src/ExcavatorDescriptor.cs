/*
 * Describes an excavator's swing, boom, arm and bucket pivots with their cylinders and bellcrank.
 * ValidateDescriptor checks the three cylinders and the bellcrank for null fields. It returns
 * false with a titled message at the first failure and otherwise falls through to the base
 * descriptor check. OnValidate logs an editor error when validation fails.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ExcavatorDescriptor : MachineryDescriptor
{
    [NotNull]
    public Transform swingAxis;

    [NotNull]
    public Transform boomAxis;

    [NotNull]
    public Transform armAxis;

    [NotNull]
    public Transform bucketAxis;

    public Cylinder boomCylinder;

    public Cylinder armCylinder;

    public Cylinder bucketCylinder;

    public Bellcrank bellcrank;
    
    public override bool ValidateDescriptor()
    {
        var objectsToCheck = new object[] { boomCylinder, armCylinder, bucketCylinder, bellcrank };
        
        ValidateMsg = string.Empty;
        string ObjectsToCheckMsg;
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

	void OnValidate ()
	{
		if (!ValidateDescriptor())
		{
            Debug.LogError("ExcavatorDescriptor error in: " + gameObject.name + " .Please check.", gameObject);
		}
	}
}

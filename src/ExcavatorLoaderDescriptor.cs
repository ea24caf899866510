/*
 * Describes an excavator loader's swing, boom, arm and front and rear bucket pivots with four
 * cylinder rigs. ValidateDescriptor checks each cylinder for null fields. It returns false with a
 * titled message at the first failure and otherwise falls through to the base check. OnValidate
 * logs an editor error on failure.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ExcavatorLoaderDescriptor : MachineryDescriptor
{
    [NotNull]
    public Transform swingAxis;

    [NotNull]
    public Transform boomAxis;

    [NotNull]
    public Transform armAxis;

    [NotNull]
    public Transform frontBucketAxis;

    [NotNull]
    public Transform rearBucketAxis;

    public Cylinder boomToArmUpCylinder;

    public Cylinder boomToArmDownCylinder;

    public Cylinder boomToSwingCylinder;

    public Cylinder bucketToBoomCylinder;
    
    public override bool ValidateDescriptor()
    {
        // Only the four cylinders are scanned here; the five axis transforms are not in this list.
        var objectsToCheck = new object[] { boomToArmUpCylinder, boomToArmDownCylinder, boomToSwingCylinder, bucketToBoomCylinder };
        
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

/*
 * Describes a backhoe loader's excavator, loader and stabilizer pivots together with their
 * cylinder and bellcrank rigs, and validates them in the editor. ValidateDescriptor scans each
 * nested cylinder and bellcrank for null fields. It stops at the first failing one with a titled
 * message, and only then runs the base check on the descriptor itself. OnValidate logs an error
 * that points at the game object whenever validation fails.
 */
using UnityEngine;

public class BackhoeLoaderDescriptor : MachineryDescriptor
{
    [NotNull] public Transform ExcavatorSideshiftAxis;
    [NotNull] public Transform ExcavatorSwingAxis;
    [NotNull] public Transform ExcavatorBoomAxis;
    [NotNull] public Transform ExcavatorStickAxis;
    [NotNull] public Transform ExcavatorBucketAxis;
    
    
    [NotNull] public Transform LoaderBoomAxis;
    [NotNull] public Transform LoaderBucketAxis;
    
    [NotNull] public Transform LeftStabilizerAxis;
    [NotNull] public Transform RightStabilizerAxis;

    public Cylinder ExcavatorSwingCylinder;
    public Cylinder ExcavatorBucketCylinder;
    public Cylinder ExcavatorStickCylinder;
    
    public Bellcrank ExcavatorBellcrank;

    public Cylinder LoaderBoomCylinder;
    public Cylinder LoaderBucketCylinder;
    
    public Bellcrank LoaderBoomBellcrank;
    public Bellcrank LoaderShovelBellcrank;
    
    public Transform RotatingSeat;
    
    public override bool ValidateDescriptor()
    {
        // Only these eight nested rigs are scanned here; the axis transforms and RotatingSeat are
        // not in this list.
        var objectsToCheck = new object[] { ExcavatorSwingCylinder, ExcavatorStickCylinder, ExcavatorBucketCylinder, ExcavatorBellcrank, 
            LoaderBoomCylinder, LoaderBucketCylinder, LoaderBoomBellcrank, LoaderShovelBellcrank };
        
        ValidateMsg = string.Empty;
        string ObjectsToCheckMsg;
        foreach (var objectToCheck in objectsToCheck)
        {
            // The failing object's out message becomes the detail text after the title.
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
		if (!ValidateDescriptor()) {
            Debug.LogError("BackhoeLoaderDescriptor error in: " + gameObject.name + " .Please check.", gameObject);
		}
	}

}

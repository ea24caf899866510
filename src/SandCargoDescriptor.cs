/*
 * Requires a sand Animator. The check also runs from OnValidate, which logs an error when it
 * fails.
 */
using UnityEngine;

public class SandCargoDescriptor : BaseVehicleDescriptor
{
    public Animator SandAnimator;
    public VisualContainerType ContainerType;
    public enum VisualContainerType
    {
        DumperBucket,
        ExcavatorBucket,
        FrontLoaderBucket
    }

    public override bool ValidateDescriptor()
    {
        // Cleared first so text from an earlier run does not build up through the += below.
        ValidateMsg = string.Empty;

        string auxMsg = string.Empty;
        if (ObjectUtil.IsNull(SandAnimator))
        {
            // auxMsg is still empty here, so the message is the Title() text alone.
            ValidateMsg += Title();
            ValidateMsg += auxMsg;
            return false;
        }
        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("UserVehicle Sand Cargo Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}

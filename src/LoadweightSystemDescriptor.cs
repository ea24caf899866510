/*
 * Holds the green, yellow and red light objects. In the editor it logs an error when any of them
 * is missing or when the base null-field check fails.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class LoadweightSystemDescriptor : BaseVehicleDescriptor
{
    public GameObject GreenLight, YellowLight, RedLight;

    public override bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string ObjectsToCheckMsg = string.Empty;
        // Any one missing light fails validation before the base check runs, leaving only the
        // title as the message.
        if (ObjectUtil.IsNull(GreenLight) || ObjectUtil.IsNull(YellowLight) || ObjectUtil.IsNull(RedLight))
        {
            ValidateMsg += Title();
            ValidateMsg += ObjectsToCheckMsg;
            return false;
        }

        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("LoadWeighSystemDescriptor field null or empty in: " + gameObject.name + " .Please check.",
                gameObject);
        }
    }
} // end of LoadweightSystemDescriptor class

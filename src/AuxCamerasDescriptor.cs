/*
 * Sets up auxiliary cameras once the VR service is injected, and checks in the editor that the
 * camera list is assigned. When the service reports ready, each camera renders into its
 * RenderTexture if one is set. It is also switched on or off according to the current VR state.
 * Validation fails early on a null list and otherwise defers to the base null-field check.
 */
#pragma warning disable 649 

using System.Collections.Generic;
using Zenject;
using UnityEngine;
using TellaDor.Services.VR;

public class AuxCamerasDescriptor : BaseVehicleDescriptor
{
   public List<AuxCameraInfo> AuxCameras;

    [Inject]
    private void Init(IGlobalVRService vrService)
    {
        // If the service is not ready yet, no camera is touched at all.
        if (vrService.IsServiceReady)
        {
            bool isVR = vrService.IsVR();
            for (int i = 0; i < AuxCameras.Count; i++)
            {
                RenderTexture texture = AuxCameras[i].AuxCameraRenderTexture;
                if (texture != null)
                {
                    AuxCameras[i].AuxCamera.targetTexture = texture;
                }
                // Active only when the VR state equals the flag. Example: in VR with EnabledInVR
                // false, true == false gives false, so the camera object is deactivated; outside
                // VR the same camera stays on.
                AuxCameras[i].AuxCamera.gameObject.SetActive(isVR == AuxCameras[i].EnabledInVR);
            }
        }
    }

    /// <summary>
    /// Validates this descriptor.
    /// </summary>
    /// <returns>True if everything is OK, otherwise false.</returns>
    public override bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string ObjectsToCheckMsg = string.Empty;
        if (ObjectUtil.IsNull(AuxCameras))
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
            Debug.LogError("Aux Camera Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}

[System.Serializable]
public class AuxCameraInfo
{
    public Camera AuxCamera;
    public bool EnabledInVR;
    public RenderTexture AuxCameraRenderTexture;
}

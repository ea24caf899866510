/*
 * Requires at least one render texture in rearviews. A null or empty list fails, the renderer list
 * is not checked, and base validation decides the rest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehicleRearviewsDescriptor : BaseVehicleDescriptor
{
    public List<RenderTexture> rearviews = new List<RenderTexture>();
    public List<SkinnedMeshRenderer> rearviewsRenderers = new List<SkinnedMeshRenderer>();

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(rearviews) || !rearviews.Any())
        {
            ValidateMsg = "There is no Rearviews attached to Vehicle Rearview Descriptor. Please fill";
            return false;
        }
        return base.ValidateDescriptor();
    }
}

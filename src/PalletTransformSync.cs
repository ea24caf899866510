/*
 * Acts only as a setup step for objects with an AGXMultipleTransformsDescriptor: each listed
 * transform's object is registered as a networked child, and DefaultConfiguration then removes
 * this component.
 */
using UnityEngine;

public class PalletTransformSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<AGXMultipleTransformsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        var pallets = GetComponent<AGXMultipleTransformsDescriptor>();
        for (var i = 0; i < pallets.Transforms.Count; i++)
            NetGameObjectUtils.AddNetChild(gameObject, pallets.Transforms[i].gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        DestroyImmediate(this, true);
    }
}

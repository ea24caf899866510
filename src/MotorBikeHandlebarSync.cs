/*
 * Registers a motorbike's handlebar object as a networked child of this object.
 * AddBehaviourToGameObject does the registration using the HandlebarDescriptor on the same object,
 * and DefaultConfiguration removes this component with DestroyImmediate.
 */
using UnityEngine;

public class MotorBikeHandlebarSync : NetAuthorityBehaviour
{
    public HandlebarDescriptor descriptor;

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<HandlebarDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        var HandlebarDescriptor = GetComponent<HandlebarDescriptor>();
        descriptor = HandlebarDescriptor;
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.handlebar.gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        DestroyImmediate(this, true);
    }
}

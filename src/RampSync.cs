using UnityEngine;

/// <summary>
/// Registers the vehicle's ramp as a network child, so the ramp moves the same on all clients. It
/// sends nothing itself.
/// </summary>
public class RampSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        RampDescriptor descriptor = GetComponent<RampDescriptor>();
        return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.ramp);
    }

    protected override void AddBehaviourToGameObject()
    {
        RampDescriptor descriptor = GetComponent<RampDescriptor>();
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.ramp.gameObject, true);
    }

    /// <summary>
    /// The component removes itself after setup; the registered child carries the sync.
    /// </summary>
    protected override void DefaultConfiguration()
    {
        DestroyImmediate(this, true);
    }
}

using System.Collections.Generic;

/// <summary>
/// Registers the snow plough's blade parts (left and right rotation, lift) as network children, so
/// the blades move the same on all clients. It sends nothing itself.
/// </summary>
public class SnowplowBladesSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour() => ObjectUtil.IsNotNull(GetComponent<SnowPlowDescriptor>());

    protected override void AddBehaviourToGameObject()
    {
        SnowPlowDescriptor.SnowplowContainer container = GetComponent<SnowPlowDescriptor>().snowplowContainer;

        // Same order as the blade replay: left rotation, right rotation, then lift.
        AddAsNetChildren(container.RotateLeftBladeContainer);
        AddAsNetChildren(container.RotateRightBladeContainer);
        AddAsNetChildren(container.LiftBladeContainer);
    }

    private void AddAsNetChildren(List<SnowPlowDescriptor.AnimComponent> components)
    {
        // The right-rotation container is optional in the descriptor.
        if (ObjectUtil.IsNull(components))
        {
            return;
        }

        foreach (SnowPlowDescriptor.AnimComponent component in components)
        {
            if (ObjectUtil.IsNotNull(component) && ObjectUtil.IsNotNull(component.Component))
            {
                NetGameObjectUtils.AddNetChild(gameObject, component.Component, true);
            }
        }
    }

    /// <summary>
    /// The component removes itself after setup; the registered children carry the sync.
    /// </summary>
    protected override void DefaultConfiguration() => DestroyImmediate(this, true);
}

using UnityEngine;

/// <summary>
/// Registers every moving part of the wheel loader as a network child, so its boom, bucket and
/// steering move the same on all clients. It sends nothing itself.
/// </summary>
public class WheelLoaderTransformsSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour() => ObjectUtil.IsNotNull(GetComponent<WheelLoaderDescriptor>());

    protected override void AddBehaviourToGameObject()
    {
        var descriptor = GetComponent<WheelLoaderDescriptor>();

        // The three axes are required by the descriptor; the cylinders and the bellcrank are
        // checked field by field by its validation.
        AddAsNetChild(descriptor.steeringAxis, descriptor.boomAxis, descriptor.bucketAxis);
        AddAsNetChild(descriptor.boomCylinder.axis, descriptor.boomCylinder.piston, descriptor.boomCylinder.link);
        AddAsNetChild(descriptor.bucketCylinder.axis, descriptor.bucketCylinder.piston, descriptor.bucketCylinder.link);
        AddAsNetChild(descriptor.bellcrank.axis, descriptor.bellcrank.front, descriptor.bellcrank.bucketAxis, descriptor.bellcrank.bucketLink);

        // Steering cylinders exist only on loaders that declare them.
        if (descriptor.hasSteeringCylinders)
        {
            AddAsNetChild(descriptor.rightSteeringCylinder.axis, descriptor.rightSteeringCylinder.piston, descriptor.rightSteeringCylinder.link);
            AddAsNetChild(descriptor.leftSteeringCylinder.axis, descriptor.leftSteeringCylinder.piston, descriptor.leftSteeringCylinder.link);
        }

        void AddAsNetChild(params Transform[] transforms)
        {
            foreach (var part in transforms)
            {
                if (ObjectUtil.IsNotNull(part))
                {
                    NetGameObjectUtils.AddNetChild(gameObject, part.gameObject, true);
                }
            }
        }
    }

    /// <summary>
    /// The component deletes itself once the children are registered.
    /// </summary>
    protected override void DefaultConfiguration() => DestroyImmediate(this, true);
}

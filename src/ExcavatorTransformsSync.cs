/*
 * Registers the excavator's hydraulic and joint transforms as network children of this object.
 * These are the axis, piston and link of the boom, arm and bucket cylinders, the four bellcrank
 * transforms, and the swing, boom, arm and bucket axes. A local function takes each group and adds
 * its members the same way. After configuration, the component destroys itself.
 */
using UnityEngine;

public class ExcavatorTransformsSync : NetAuthorityBehaviour
{
   protected override bool ShouldAddBehaviour() => ObjectUtil.IsNotNull(GetComponent<ExcavatorDescriptor>());

   protected override void AddBehaviourToGameObject()
   {
      var excavatorDescriptor = GetComponent<ExcavatorDescriptor>();

      AddAsNetChild(excavatorDescriptor.boomCylinder.axis, excavatorDescriptor.boomCylinder.piston, excavatorDescriptor.boomCylinder.link);
      AddAsNetChild(excavatorDescriptor.armCylinder.axis, excavatorDescriptor.armCylinder.piston, excavatorDescriptor.armCylinder.link);
      AddAsNetChild(excavatorDescriptor.bucketCylinder.axis, excavatorDescriptor.bucketCylinder.piston, excavatorDescriptor.bucketCylinder.link);
      AddAsNetChild(excavatorDescriptor.bellcrank.axis, excavatorDescriptor.bellcrank.front, excavatorDescriptor.bellcrank.bucketAxis, excavatorDescriptor.bellcrank.bucketLink);

      AddAsNetChild(
         excavatorDescriptor.swingAxis,
         excavatorDescriptor.boomAxis,
         excavatorDescriptor.armAxis,
         excavatorDescriptor.bucketAxis);

      // Captures the enclosing component's gameObject, so every part becomes a child of the
      // excavator root rather than of its own group.
      void AddAsNetChild(params Transform[] transforms)
      {
         foreach (var transform in transforms)
         {
            NetGameObjectUtils.AddNetChild(gameObject, transform.gameObject, true);
         }
      }
   }

   protected override void DefaultConfiguration() => DestroyImmediate(this, true);
}

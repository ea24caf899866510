/*
 * Registers the dumper's moving parts as network children of this object: the dump axis, the
 * telescopic cylinder's axis and link, and each piston. Once configuration has run, this component
 * removes itself.
 */
using UnityEngine;

class DumperBucketSync : NetAuthorityBehaviour
{
   protected override bool ShouldAddBehaviour() => ObjectUtil.IsNotNull(GetComponent<DumperDescriptor>());

   protected override void AddBehaviourToGameObject()
   {
      var descriptor = GetComponent<DumperDescriptor>();
      var cylinder = descriptor.telescopicCylinder;

      NetGameObjectUtils.AddNetChild(gameObject, descriptor.dumpAxis.gameObject, true);
      NetGameObjectUtils.AddNetChild(gameObject, cylinder.axis.gameObject, true);
      NetGameObjectUtils.AddNetChild(gameObject, cylinder.link.gameObject, true);

      // Adds one child per piston, so an empty pistons collection adds none.
      foreach (var piston in cylinder.pistons)
      {
         NetGameObjectUtils.AddNetChild(gameObject, piston.t.gameObject, true);
      }
   }

   protected override void DefaultConfiguration() => DestroyImmediate(this, true);
}

/*
 * After authority is resolved, stations without authority move this object and its whole hierarchy
 * into the layer given by destinyLayer. The owner keeps its original layers.
 */
using UnityEngine;

public class GraphicLayerNetBehaviour : NetAuthorityBehaviour
{
   public LayerMask destinyLayer = 1;

   private LayerMask oldLayer;
   private bool initialized;
   private int layerIndex;

   private void Update()
   {
      if (initialized)
      {
         return;
      }

      if (authorized == false)
      {
         return;
      }

      // Set before the authority check, so the work is done once on both owner and non-owner
      // stations.
      initialized = true;
      if (base.hasAuthority)
      {
         return;
      }

      var value = destinyLayer.value;
      // Turns the mask into a layer index by counting right shifts until one bit remains; for
      // example, 256 shifts eight times to give layer 8, and the default 1 gives layer 0.
      while (value > 1)
      {
         value >>= 1;
         layerIndex++;
      }

      SetLayer(transform);
   }

   private void SetLayer(Transform t)
   {
      t.gameObject.layer = layerIndex;
      // Recursion reaches every descendant, not only direct children.
      foreach (Transform child in t)
      {
         SetLayer(child);
      }
   }

   protected override void AddBehaviourToGameObject()
   {
   }

   protected override bool ShouldAddBehaviour() => ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());

   protected override void DefaultConfiguration()
   {
      sendRate = 0;
   }
}

/*
 * Adds a NetworkTransform to every object and configures it to sync the plain transform, then
 * removes itself.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GameObjectTransformSync : NetAuthorityBehaviour
{
   protected override bool ShouldAddBehaviour() => true;

   protected override void AddBehaviourToGameObject()
   {
      gameObject.AddComponent<NetworkTransform>();
   }

   protected override void DefaultConfiguration()
   {
      TransformDefaultConfiguration();
      DestroyImmediate(this, true);
   }

   private void TransformDefaultConfiguration()
   {
      var netTransform = GetComponent<NetworkTransform>();

      netTransform.transformSyncMode = NetworkTransform.TransformSyncMode.SyncTransform;
      // 0.03 seconds is roughly 33 sends per second.
      netTransform.sendInterval = 0.03f;
   }
}

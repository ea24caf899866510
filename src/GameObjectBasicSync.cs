/*
 * Runs on every object: it sets the NetworkIdentity to be not server-only and to use local player
 * authority, then destroys itself.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GameObjectBasicSync : NetAuthorityBehaviour
{
   protected override bool ShouldAddBehaviour() => true;

   protected override void AddBehaviourToGameObject()
   {
   }

   protected override void DefaultConfiguration()
   {
      IdentityDefaultConfiguration();
      DestroyImmediate(this, true);
   }

   private void IdentityDefaultConfiguration()
   {
      var identity = GetComponent<NetworkIdentity>();

      identity.serverOnly = false;
      identity.localPlayerAuthority = true;
   }
}

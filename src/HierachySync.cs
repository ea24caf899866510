/*
 * Keeps a networked object's parent in sync. Each NetUpdate, the authoritative station tracks its
 * transform parent, records the parent's netId when that parent is a runtime net object, and sends
 * the id by command to the server, which relays it by RPC. Receiving stations attach the object to
 * the matching local object, or detach it for an invalid id, and keep their NetworkTransform off
 * while it is parented. lastId serves both roles: it is the value sent on the owner and the value
 * applied on receivers.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HierachySync : NetAuthorityBehaviour
{
   public bool keepOn = true;

   [SerializeField] private NetworkTransform netTransform;

   private NetworkInstanceId lastId = NetworkInstanceId.Invalid;
   private Transform prevParent;

   protected override void NetStart()
   {
      prevParent = null;
   }

   protected override void NetUpdate()
   {
      // Sent before the change check, so the id goes out every update and a receiver that missed a
      // change can still catch up.
      SendLastId();
      var parent = transform.parent;
      if (parent == prevParent)
      {
         return;
      }

      prevParent = parent;
      if (ObjectUtil.IsNull(prevParent))
      {
         lastId = NetworkInstanceId.Invalid;
         return;
      }

      // A parent that is not a runtime net object leaves lastId at its previous value.
      if (NetGameObjectUtils.IsRuntimeNetObject(prevParent.gameObject))
      {
         lastId = prevParent.GetComponent<NetworkIdentity>().netId;
      }
   }

   private void SendLastId()
   {
      CmdSendParent(lastId);
      // On the owner, the NetworkTransform stays on while unparented, or at all times when keepOn
      // is set.
      netTransform.enabled = (lastId == NetworkInstanceId.Invalid) || keepOn;
   }

   [Command(channel = 5)]
   private void CmdSendParent(NetworkInstanceId id)
   {
      RpcReceiveParent(id);
   }

   [ClientRpc(channel = 5)]
   private void RpcReceiveParent(NetworkInstanceId id)
   {
      if (base.hasAuthority)
      {
         return;
      }

      SetParentship(id);
   }

   private void SetParentship(NetworkInstanceId id)
   {
      // Ignores repeats, since the same id arrives on every update.
      if (id == lastId)
      {
         return;
      }

      // A parent not spawned on this client yet is skipped, so a later resend can still attach it.
      if (id != NetworkInstanceId.Invalid && ObjectUtil.IsNull(ClientScene.FindLocalObject(id)))
      {
         return;
      }

      lastId = id;
      if (lastId == NetworkInstanceId.Invalid)
      {
         transform.parent = null;
         netTransform.enabled = true;
         return;
      }

      var newParent = ClientScene.FindLocalObject(lastId);
      transform.parent = newParent.transform;
      // While parented, the position follows the local parent rather than the synced transform.
      netTransform.enabled = false;
      // The object's local rotation is reset to identity on receiving stations.
      transform.localRotation = Quaternion.identity;
   }

   /// <summary>
   /// Added only where a NetworkTransform syncs the plain transform, since that component is cached
   /// and toggled here.
   /// </summary>
   protected override bool ShouldAddBehaviour() => ObjectUtil.IsNotNull(GetComponent<NetworkTransform>())
                                                   && GetComponent<NetworkTransform>().transformSyncMode == NetworkTransform.TransformSyncMode.SyncTransform;

   protected override void AddBehaviourToGameObject() => netTransform = GetComponent<NetworkTransform>();

   protected override void DefaultConfiguration()
   {
      sendRate = 1;
   }
}

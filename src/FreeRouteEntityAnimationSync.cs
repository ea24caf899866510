/*
 * Shares a free-route entity's animator state. On each NetUpdate the owning station sends whether
 * its animator is enabled, along with its Speed float, by command to the server, which relays both
 * by RPC. Non-authority stations apply the two values to their own animator. The descriptor is
 * cached at setup, and its animator is copied in NetStart.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FreeRouteEntityAnimationSync : NetAuthorityBehaviour
{
   private bool entityVisible = false;

   [SerializeField] private FreeRouteEntityAnimationDescriptor _descriptor;
   [HideInInspector] public Animator _animator;

   protected override void AddBehaviourToGameObject()
   {
      _descriptor = GetComponent<FreeRouteEntityAnimationDescriptor>();
   }

   protected override void DefaultConfiguration()
   {
      sendRate = 10;
   }

   protected override bool ShouldAddBehaviour() => ObjectUtil.IsNotNull(GetComponent<FreeRouteEntityAnimationDescriptor>());

   protected override void NetStart()
   {
      // Copied once, so later changes to the descriptor's animator are not reflected in _animator.
      _animator = _descriptor._animator;
   }

   protected override void NetUpdate()
   {
      updateStatus();
   }

   private void updateStatus()
   {
      CmdSendIsMoving(getIsCurrentlyMoving(), getCurrentSpeed());
   }

   /// <summary>
   /// Counts as moving only when an animator exists and is enabled; a missing animator reports
   /// false.
   /// </summary>
   private bool getIsCurrentlyMoving() => ObjectUtil.IsNotNull(_animator) && _animator.enabled;

   private float getCurrentSpeed()
   {
      if (ObjectUtil.IsNull(_descriptor._animator))
      {
         Debug.LogError("animator null");
         // Falls back to zero speed so the status is still sent.
         return 0;
      }

      return _animator.GetFloat("Speed");
   }

   /// <summary>
   /// Virtual so a subclass can change how the received state is applied.
   /// </summary>
   protected virtual void setLocalAnimator(bool enabledValue, float animValue)
   {
      if (ObjectUtil.IsNull(_animator))
      {
         return;
      }

      _animator.logWarnings = false;
      // Mirrors the owner's enabled state, so a disabled animator on the owner also stops the
      // animation on receivers.
      _animator.enabled = enabledValue;
      _animator.SetFloat("Speed", animValue);
   }


   [Command(channel = 5)]
   private void CmdSendIsMoving(bool value, float speed)
   {
      RpcReceiveIsmoving(value, speed);
   }

   [ClientRpc(channel = 5)]
   private void RpcReceiveIsmoving(bool value, float speed)
   {
      // The owner already has this state and skips its own relayed values.
      if (base.hasAuthority)
      {
         return;
      }

      setLocalAnimator(value, speed);
   }
}

/*
 * Shares a traffic cyclist or scooter animation's TurningCoef float across the network. On each
 * NetUpdate the authoritative station reads the value from its animator and sends it by command to
 * the server, which relays it by RPC to the clients. Clients without authority then write it into
 * their own animator. If no descriptor is assigned, NetStart looks it up on the same object.
 */
using UnityEngine.Networking;

public class CyclistAnimationSync : NetAuthorityBehaviour
{
   public SMKTrafficVehicleGraphicsDescriptor descriptor;
   /// <summary>
   /// Hash of the TurningCoef parameter, computed once in NetStart so both reading and writing use
   /// the same key.
   /// </summary>
   private int turningCoefId;

   protected override void NetStart()
   {
      if (descriptor == null)
      {
         AddBehaviourToGameObject();
      }

      turningCoefId = UnityEngine.Animator.StringToHash("TurningCoef");
   }

   protected override void NetUpdate()
   {
      if (descriptor == null || descriptor.VehicleAnimator == null)
      {
         return;
      }

      // Sends on every NetUpdate, even when the value has not changed.
      CmdBroadcastSetAnimator(descriptor.VehicleAnimator.GetFloat(turningCoefId));
   }


   [Command(channel = 5)]
   private void CmdBroadcastSetAnimator(float coef)
   {
      RpcSetAnimator(coef);
   }

   [ClientRpc(channel = 5)]
   private void RpcSetAnimator(float coef)
   {
      // The owner already drives this animator, so it ignores its own relayed value.
      if (base.hasAuthority)
      {
         return;
      }

      SetLocalAnimator(coef);
   }

   private void SetLocalAnimator(float coef)
   {
      if (descriptor == null || descriptor.VehicleAnimator == null)
      {
         return;
      }

      descriptor.VehicleAnimator.logWarnings = false;
      descriptor.VehicleAnimator.SetFloat(turningCoefId, coef);
   }

   /// <summary>
   /// Requires both a matching object name and a descriptor that has an animator.
   /// </summary>
   protected override bool ShouldAddBehaviour() => IsCorrectName() && HasAnimator();
   private bool HasAnimator() => ObjectUtil.IsNotNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>()) && ObjectUtil.IsNotNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>().VehicleAnimator);
   /// <summary>
   /// Accepts names containing any of the three words unless they also contain Crossing; for
   /// example, "CyclistCrossing" is rejected.
   /// </summary>
   private bool IsCorrectName() => (gameObject.name.Contains("Cyclist") || gameObject.name.Contains("Vespa") || gameObject.name.Contains("Scooter")) && gameObject.name.Contains("Crossing") == false;
   protected override void AddBehaviourToGameObject() => descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();

   protected override void DefaultConfiguration()
   {
      sendRate = 6;
   }
}
